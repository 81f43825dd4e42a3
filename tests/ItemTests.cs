using UnityEngine;
using Xunit;

public class ItemTests
{
    [Fact]
    public void ItemsKeepCountsAndCooldownsReachEveryClientAndGoAtDeath()
    {
        // Play.ToBattle leaves the test in scene 2 with Alice named and 4.1 s of battle already
        // run.
        Play.ToBattle("Alice");
        PlayerHealth alice = Battle.Deploy("act_DeployAssault");
        PlayerInventory inv = alice.GetComponent<PlayerInventory>();
        // Bob stands 3 units ahead of Alice on z, on Blue Force.
        PlayerHealth bob = Battle.Remote("Bob", "Blue Force", alice.transform.position + new Vector3(0, 0, 3));

        // The shared gap of 1 s, then each item's own cooldown.
        Play.Run("click Alice act_Grenade", "wait 1", "click Alice act_Grenade", "click Alice act_Mine");
        // After a grenade, a second grenade 1 s later and a mine, the grenade slot (index 0) and
        // the mine slot (index 2) each read 1.
        Assert.Equal((1, 1), (inv.consumables[0].count, inv.consumables[2].count));
        // The animator's last trigger records the grenade throw.
        Assert.Equal("SkillGrenade", inv.anim.lastTrigger);
        Play.Run("wait 1.1", "click Alice act_Grenade", "click Alice act_Mine");
        // Another 1.1 s on, the grenade slot stays at 1 while the mine slot drops to 0; myMines
        // holds a single mine afterwards.
        Assert.Equal((1, 0), (inv.consumables[0].count, inv.consumables[2].count));
        // A slot whose count reaches 0 has its button switched off.
        Assert.False(inv.consumables[2].button.activeSelf);

        // The grenade goes off after its fuse: Bob, 3 units away, is hurt; Alice, a friend, is not.
        Play.Run("wait 3");
        Assert.Single(inv.myMines);
        // Bob drops from 100, the health an untouched soldier from Battle.Remote keeps (Ed in the
        // mine test), to 20, so the grenade dealt 80 at 3 units.
        Assert.Equal(20, bob.currentHealth);
        // 105 is the deployed assault's full health, as the bandage steps below also show.
        Assert.Equal(105, alice.currentHealth);
        // The hit crosshair is on because the blast reached an enemy.
        Assert.True(inv.img_hitCrosshair.enabled);
        Assert.NotNull(Host.Find("explosion(Clone)"));
        // The anti-tank grenade takes Bob's remaining 20 within 3.5 s; its slot (index 3) reads 2
        // after one throw.
        Play.Run("click Alice act_AntiTankGrenade", "wait 3.5");
        Assert.Equal(2, inv.consumables[3].count);
        Assert.True(bob.isDead);

        // A bandage heals 30 after 3 s, up to full health.
        alice.pv.RPC("TakeDamage", PhotonTargets.All, 50, bob.pv.viewID, false);
        // The bandage is used 1 s after the damage; 2.9 s later it has not healed yet.
        Play.Run("wait 1", "click Alice act_Bandage", "wait 2.9");
        Assert.Equal(55, alice.currentHealth);
        Play.Run("wait 0.2");
        // By 3.1 s it has added 30: 55 + 30 = 85.
        Assert.Equal(85, alice.currentHealth);
        Play.Run("wait 10", "click Alice act_Bandage", "wait 3.1");
        // A second bandage would give 85 + 30 = 115, but health stops at the full 105.
        Assert.Equal(105, alice.currentHealth);

        // Medipack and ammopack are network objects with their zone switched on.
        Play.Run("click Alice act_Medipack", "wait 1.1", "click Alice act_Ammopack", "wait 0.5");
        // Indexing [0] needs both lists filled, so both clicks must have placed a pack; the 1.1 s
        // wait lets the shared gap pass between them.
        Assert.True(inv.myMedipacks[0].GetComponent<MedipackBase>().zone.activeSelf);
        Assert.True(inv.myAmmoPacks[0].GetComponent<AmmopackBase>().zone.activeSelf);

        // Bob's throw reaches this client too, but only his own copy deals damage.
        bob.pv.RPC("ThrowSomething", PhotonTargets.All, "Grenade", Vector3.forward * 300f);
        Play.Run("wait 0.5");
        // Bob's grenade is spawned on this client within 0.5 s of his RPC.
        Assert.NotNull(Host.Find("grenade(Clone)"));
        Play.Run("wait 3");
        // Alice is still at the full 105 once that grenade's fuse has run.
        Assert.Equal(105, alice.currentHealth);

        // References are taken first; Assert.False on an Object relies on UnityEngine.Object's
        // bool conversion, which is false once the object is destroyed.
        GameObject mine = inv.myMines[0], pack = inv.myMedipacks[0];
        // Alice's death removes her mine, medipack and ammopack within 0.1 s.
        Play.Run("click World act_Suicide", "wait 0.1");
        Assert.False(mine);
        Assert.False(pack);
        Assert.False(inv.myAmmoPacks[0]);
    }

    [Fact]
    public void PacksHealOnlyWellAfterDamageRefillGunsAndLeaveWithThePack()
    {
        Play.ToBattle("Alice");
        PlayerHealth alice = Battle.Deploy("act_DeployAssault");
        PlayerTriggerManager ptm = alice.GetComponent<PlayerTriggerManager>();
        PhotonPlayer bob = PhotonNetwork.AddRemotePlayer("Bob");
        // Bob owns both packs, placed 1 unit in front of and 1 unit behind Alice, so she is in
        // reach of both.
        GameObject medipack = PhotonNetwork.RemoteInstantiate(bob, "Medipack", alice.transform.position + Vector3.forward, Quaternion.identity);
        GameObject ammopack = PhotonNetwork.RemoteInstantiate(bob, "Ammopack", alice.transform.position - Vector3.forward, Quaternion.identity);
        // 60 damage leaves 105 - 60 = 45.
        alice.pv.RPC("TakeDamage", PhotonTargets.All, 60, 123456, false);
        // The pack setup RPCs are sent to all, standing for what Bob's client would send.
        medipack.GetComponent<PhotonView>().RPC("SetMedipack", PhotonTargets.All);
        ammopack.GetComponent<PhotonView>().RPC("SetAmmopack", PhotonTargets.All);
        CoverShooter.Gun rifle = alice.GetComponent<PlayerWeapons>().weapons[0].mainWeapon.GetComponent<CoverShooter.Gun>();
        // Two rounds left in reserve, so a refill shows as a jump to 30.
        rifle.BulletInventory = 2;

        Play.Run("wait 4.5");
        // At 4.5 s the healing icon is on, but health is still 45, and it stays 45 at 5.5 s.
        Assert.Equal(45, alice.currentHealth);
        Assert.True(ptm.img_medipackHealing.enabled);
        Play.Run("wait 1");
        Assert.Equal(45, alice.currentHealth);
        Play.Run("wait 1");
        // Healing starts between 5.5 s and 6.5 s at +10 per second: 55, then 65.
        Assert.Equal(55, alice.currentHealth);
        Play.Run("wait 1");
        Assert.Equal(65, alice.currentHealth);
        Play.Run("wait 5");
        // 65 + 5 × 10 would be 115; health stops at 105.
        Assert.Equal(105, alice.currentHealth);

        Assert.Equal(30, rifle.BulletInventory);
        // The refill also made the controller reload once.
        Assert.Equal(1, alice.GetComponent<CoverShooter.ThirdPersonController>().reloads);
        rifle.BulletInventory = 2;
        Play.Run("wait 5");
        // Cut to 2 again, the reserve stays at 2 for 5 s and is back at 30 within 3 s more, so
        // ammo is handed out at intervals, not on every frame.
        Assert.Equal(2, rifle.BulletInventory);
        Play.Run("wait 3");
        Assert.Equal(30, rifle.BulletInventory);

        // The packs are removed while Alice stands in them: the icons go within the 3 s check.
        PhotonNetwork.Destroy(medipack);
        PhotonNetwork.Destroy(ammopack);
        Play.Run("wait 3.1");
        Assert.False(ptm.img_medipackHealing.enabled);
        Assert.False(ptm.img_ammopackGetting.enabled);
        // No Debug.LogError call may have happened during the test.
        Play.NoErrors();
    }

    [Fact]
    public void WeaponKeysSwitchShowToOthersAndTheSniperScopes()
    {
        Play.ToBattle("Alice");
        PlayerHealth alice = Battle.Deploy("act_DeploySniper");
        PlayerWeapons pw = alice.GetComponent<PlayerWeapons>();
        CoverShooter.ThirdPersonController tpc = alice.GetComponent<CoverShooter.ThirdPersonController>();
        // A sniper deploy starts with the sniper rifle in hand.
        Assert.Equal("sniperRifle", pw.currentWeapon._name);

        Play.Run("key Alpha1");
        // Alpha1 on the weapon already held changes nothing.
        Assert.Equal("sniperRifle", pw.currentWeapon._name);
        Play.Run("key Alpha2");
        Assert.Equal("pistol", pw.currentWeapon._name);
        // With the pistol, the shoot button is off.
        Assert.False(pw.btn_Shoot.activeSelf);
        Play.Run("key Alpha1");
        Assert.Equal("sniperRifle", pw.currentWeapon._name);
        // Switching back puts the rifle in the controller's right hand and turns the button on
        // again, with the sniper flag set.
        Assert.Equal(pw.weapons[0].mainWeapon, tpc.equipped.RightItem);
        Assert.True(pw.btn_Shoot.activeSelf && pw.tpi.hasSniper);

        Play.Run("click Alice act_Scope");
        Assert.True(pw.sm.sniperScreen.activeSelf);
        // While scoped, the sniper screen shows and the first scope object is hidden; a second
        // click closes the screen.
        Assert.False(pw.sm.scopeObjects[0].activeSelf);
        Play.Run("click Alice act_Scope");
        Assert.False(pw.sm.sniperScreen.activeSelf);

        // Another player's switch shows his pistol here.
        PlayerWeapons bob = Battle.Remote("Bob", "Blue Force", new Vector3(10, 0, 0)).GetComponent<PlayerWeapons>();
        // Index 1 is Bob's pistol: its main model shows, the rifle goes to its holster, and the IK
        // right-hand target follows the pistol's.
        bob.pv.RPC("ShowWeaponOthers", PhotonTargets.All, 1);
        Assert.True(bob.weapons[1].mainWeapon.activeSelf && bob.weapons[0].holsterWeapon.activeSelf);
        Assert.False(bob.weapons[0].mainWeapon.activeSelf);
        Assert.Equal(bob.weapons[1].ikRightHand, bob.ikHandler.rightHandTarget);
        Play.NoErrors();
    }

    [Fact]
    public void MineArmsThenGoesOffAboveOrOnContactAndExpires()
    {
        Play.ToBattle("Alice");
        PlayerHealth alice = Battle.Deploy("act_DeployAssault");
        // The point 1.5 units ahead of Alice is the reference for Dave (4 units aside) and Ed (7
        // units aside).
        Vector3 at = alice.transform.position + new Vector3(0, 0, 1.5f);
        PlayerHealth bob = Battle.Remote("Bob", "Blue Force", alice.transform.position + new Vector3(0, 0, 6));
        PlayerHealth dave = Battle.Remote("Dave", "Blue Force", at + new Vector3(4, 0, 0));
        PlayerHealth ed = Battle.Remote("Ed", "Blue Force", at + new Vector3(7, 0, 0));
        Battle.Remote("Fay", "Red Force", at + new Vector3(-2, 0, 0));

        // Bob walks onto the mine while it arms: only the probe above goes off, after 2 s. The hit
        // marker shows though Fay, a friend, is the last one in reach.
        Play.Run("wait 1", "click Alice act_Mine", "wait 0.5");
        // The mine is placed 1 s after deploying, and Bob is moved onto it 0.5 s later.
        GameObject mine = alice.GetComponent<PlayerInventory>().myMines[0];
        bob.transform.position = mine.transform.position;
        Play.Run("wait 1.4");
        // 1.9 s after placement the mine still stands; by 3.0 s it has gone off.
        Assert.True(mine);
        Play.Run("wait 1.1");
        Assert.False(mine);
        Assert.True(bob.isDead);
        // Dave at 4 units dies and Ed at 7 keeps his 100, so the blast reaches past 4 units but
        // not 7.
        Assert.True(dave.isDead);
        Assert.Equal(100, ed.currentHealth);
        Assert.True(alice.GetComponent<PlayerInventory>().img_hitCrosshair.enabled);

        // A second life: the armed mine goes off when Carl comes up beside it.
        Play.Run("click World act_Suicide", "wait 1.3");
        alice = Battle.Deploy("act_DeployAssault");
        // Carl starts 50 units away, far enough to leave the mine alone while it arms.
        PlayerHealth carl = Battle.Remote("Carl", "Blue Force", new Vector3(0, 0, 50));
        Play.Run("wait 1", "click Alice act_Mine", "wait 2.5");
        mine = alice.GetComponent<PlayerInventory>().myMines[0];
        Assert.True(mine);
        // After 2.5 s the mine is armed; Carl 0.6 units to its side sets it off within a single
        // 0.05 s step.
        carl.transform.position = mine.transform.position + new Vector3(0.6f, 0, 0);
        Play.Run("wait 0.05");
        Assert.False(mine);
        Assert.True(carl.isDead);

        // A third: nobody comes, and the mine is removed after its life time.
        Play.Run("click World act_Suicide", "wait 1.3");
        alice = Battle.Deploy("act_DeployAssault");
        Play.Run("wait 1", "click Alice act_Mine", "wait 0.5");
        mine = alice.GetComponent<PlayerInventory>().myMines[0];
        // The life time is set to 4 s when the mine is 0.5 s old: at 3.5 s it remains, and at 4.5
        // s it is gone.
        mine.GetComponent<MineBase>().lifeTimeOfMine = 4;
        Play.Run("wait 3");
        Assert.True(mine);
        Play.Run("wait 1");
        Assert.False(mine);
        Play.NoErrors();
    }
}
