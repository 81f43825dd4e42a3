/*
 * A thrown networked mine that arms after two seconds. From then on, the owning client sets it off
 * on any collision, or when a one-unit ray from raycastPos hits something, checked once a second.
 * Explosion goes to every client so each spawns the effect. Only the instance given isMine through
 * SetMine applies area damage and destroys the mine over the network. An unexploded mine is
 * removed by its owner after lifeTimeOfMine seconds.
 */
using UnityEngine;
using System.Collections;

public class MineBase : MonoBehaviour {

	public PhotonView pv;
	public PhotonTransformView ptv;
	Rigidbody rigid;
	public GameObject explosionPrefab;
	float lifeTime;
	public bool isMine;
	public int soldierViewID;
	PlayerInventory soldierInventory;
	public Transform mineTransform;
	public int damage;
	public Transform raycastPos;
	bool isCasting;

	public int lifeTimeOfMine = 300;
	public float throwSpeed = 200f;


	void Start () {
		rigid = GetComponent<Rigidbody>();
		lifeTime = 0f;
		// Applied once as a force, so the launch speed it produces depends on the body's mass.
		rigid.AddForce(transform.forward * throwSpeed);
	}
	
	public void SetMine (bool _isMine, int _soldierView, PlayerInventory _soldierInvetory, int _damage) {
		isMine = _isMine;
		soldierViewID = _soldierView;
		soldierInventory = _soldierInvetory;
		damage = _damage;
	}

	void Update () {
		lifeTime += Time.deltaTime;

		// isCasting lets the raycast loop start only once; after that CastRaycast keeps restarting
		// itself.
		if ( pv.isMine && lifeTime > 2f && !isCasting ) {
			isCasting = true;
			StartCoroutine("CastRaycast");
		}

		if (gameObject.activeInHierarchy && lifeTime > lifeTimeOfMine && pv.isMine) {
			PhotonNetwork.Destroy(pv);
		}
	}

	void OnCollisionEnter(Collision col) {
		if (lifeTime < 2f) {
			return;
		}

		// Freezes the body locally and stops transform sync, so it stays where it hit instead of
		// being moved by the owner's stream.
		if (!rigid.isKinematic) {
			rigid.isKinematic = true;
			rigid.useGravity = false;
			ptv.enabled = false;
		}

		if (pv.isMine) {
			pv.RPC("Explosion", PhotonTargets.All, null);
		}
	}

	[PunRPC]
	public void Explosion () {
		Quaternion quaternion = Quaternion.Euler(-90f, 0, 0);
		Instantiate(explosionPrefab, transform.position, quaternion);

		if (isMine) {
			// Each tagged collider within 5 units gets its own damage call, so an object with
			// several colliders in range is hit once per collider.
			Collider[] cols = Physics.OverlapSphere(transform.position, 5f); 
			bool checkDamageDone = false;

			foreach(Collider col in cols) {
				if (col.tag == "BombHitbox") {
					// For soldier hitboxes the result is inverted; any collider that takes damage
					// shows the hit marker.
					checkDamageDone |= !col.GetComponent<SoldierHitBox>().TakeDamageFromSoldier(damage, soldierViewID, true);
				} else if (col.tag == "Tank") {
					checkDamageDone |= col.GetComponentInParent<VehicleHitBox>().TakeDamage(damage, soldierViewID);
				} else if (col.tag == "Plane") {
					checkDamageDone |= col.GetComponentInParent<VehicleHitBox>().TakeDamage(damage, soldierViewID);
				}
			}

			if (checkDamageDone) {
				soldierInventory.HitCrosshairProcess ();	
			}

			PhotonNetwork.Destroy(pv);
		}
	}

	IEnumerator CastRaycast() {
		print ("RAYCAST");
		RaycastHit hitPoint;
		// The ray goes one unit along raycastPos's local up axis, not world up.
		if (Physics.Raycast(raycastPos.position, raycastPos.TransformDirection(Vector3.up), out hitPoint, 1f)) {
			pv.RPC("Explosion", PhotonTargets.All, null);
		}
		yield return new WaitForSeconds(1f);
		
		// Each pass starts a fresh coroutine after the one-second wait, giving a once-a-second
		// check that runs until the object is destroyed.
		StartCoroutine("CastRaycast");
	}
}
