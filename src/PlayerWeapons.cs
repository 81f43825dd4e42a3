/*
 * Switches the owning player between a primary and a secondary weapon and mirrors the choice on
 * other clients. Start takes the first two list entries as the pair, and on the owner it equips
 * one of them. Update switches on number keys, and ChangeWeapon re-equips through the controller
 * and sends a buffered RPC. On remote copies, ShowWeaponOthers shows only the matching weapon and
 * points networking and IK at it.
 */
using System.Collections.Generic;
using UnityEngine;
using CoverShooter;
using System;

public class PlayerWeapons : MonoBehaviour
{

    public bool isSniper;
    public List<Weapon> weapons;
    public Weapon selectedPrimaryWeapon;
    public Weapon selectedSecondaryWeapon;
    public Weapon currentWeapon;

    public PhotonView pv;
    public ThirdPersonController _controller;
    public CharacterInventory _inventory;
    public IKHandler ikHandler; //IK Handler
    public GunNetworking gunNetworking;
    public SniperManager sm;
    public ThirdPersonInput tpi;
    public GameObject btn_Shoot;

    // Start's first ChangeWeapon flips this, so the soldier begins with the primary weapon.
    private bool isPrimaryWeapon = false;

    public void ChangeWeapon()
    {
        _controller.ZoomInput = false;
        _controller.ScopeInput = false;
        
        if (isPrimaryWeapon)
        {
            isPrimaryWeapon = false;
            currentWeapon = selectedSecondaryWeapon;
        }
        else
        {
            isPrimaryWeapon = true;
            currentWeapon = selectedPrimaryWeapon;
        }

        _controller.InputUnequip();
        // The weapon id is also the index into the inventory's Weapons list, so ids must follow
        // inventory order.
        _controller.InputEquip(_inventory.Weapons[currentWeapon.id]);

        if(isSniper){
            if(currentWeapon.mainWeapon.GetComponent<BaseGun>().Type == WeaponType.Sniper){
                tpi.hasSniper = true;
                btn_Shoot.SetActive(true);
            }
            else{
                tpi.hasSniper = false;
                btn_Shoot.SetActive(false);
            }

        }

        // AllBuffered keeps the call for players who join later, so they also see the held weapon.
        pv.RPC("ShowWeaponOthers", PhotonTargets.AllBuffered, currentWeapon.id);
    }

    [PunRPC] //To show the weapon in the other clients
    public void ShowWeaponOthers(int id)
    {
        // The owner already equipped the weapon in ChangeWeapon, so only remote copies apply it
        // here.
        if (!pv.isMine)
        {
            foreach (Weapon w in weapons)
            {
                if (w.id != id)
                    w.DisableWeapon();
                else
                    {
                        w.EnableWeapon();                
                        gunNetworking.ChangeWeapon(w.mainWeapon.name); //Gun Networking
                        ikHandler.rightHandTarget = w.ikRightHand; //IK Handler
                        ikHandler.leftHandTarget = w.ikLeftHand; //IK Handler  
                        currentWeapon = w;
                    }
                    
            }
        }
    }


    void Start()
    {
        selectedPrimaryWeapon = weapons[0];
        selectedSecondaryWeapon = weapons[1];

        if(pv.isMine)
            ChangeWeapon();
    }

    void Update()
    {
        if(pv.isMine){
            // Key 1 acts only while the secondary is held and key 2 only while the primary is, so
            // each key selects a weapon rather than toggling.
            if (Input.GetKeyDown(KeyCode.Alpha1) && !isPrimaryWeapon)
                ChangeWeapon();
            else if (Input.GetKeyDown(KeyCode.Alpha2) && isPrimaryWeapon)
                ChangeWeapon();
        }
    }
}
