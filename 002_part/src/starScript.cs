/*
 * Collectable that is either a star or a coin. init must run before the other methods, because it
 * fetches the scene controller and frisbee transform they use. The first init records the model's
 * pose, mesh and material, and widens the trigger radius by the magnet multiplier. Later init
 * calls restore that pose so the pickup can be reused. A layer-9 trigger marks it hit and reports
 * the pickup, and Update then flies the model into the frisbee while it shrinks, before hiding it.
 * setToCoin and setToStar swap mesh and material.
 */
using System;
using UnityEngine;

[Serializable]
public class starScript : MonoBehaviour {

	public Transform starModel;
	
	public bool unaffectedByMagnet;
	public bool isCoin;
	
	private const float HIT_ANI_SPEED = 4.0f;
	private const float HIT_POSITION_BASE_LERP = 0.5f;
	private const float STAR_ROTATION_SPEED_Z = 200.0f;
	
	private bool hit = false;
	
	private GameSceneController gameSceneCont;
	private Transform frisbeeTransform;
	  	
	private Vector3 initialPosition;
	private Quaternion initialRotation;
	private Vector3 initialScale;
	
	private Mesh initialMesh;
	private Material initialMaterial;
	
	private bool hasSetInitialTransform = false;

	/// <summary>
	/// This is only kept on fast devices. On slow devices it stays null, so later enable and
	/// disable calls are skipped.
	/// </summary>
	private Behaviour halo;
	
	private float hitAniFactor;
	
	public virtual void Awake() {
		// The halo is looked up by its component name, since it is fetched as a plain Behaviour.
		Behaviour _halo = gameObject.GetComponent("Halo") as Behaviour; 
		if (GameController.getInstance().isSlowDevice()) {
			_halo.enabled = false;
		} else {
			_halo.enabled = true;
			halo = _halo;
		}
	}
	
	public virtual void init() {
		hit = false;
		hitAniFactor = 0;
		starModel.gameObject.active = true;
		gameSceneCont = GameSceneController.findController();
		frisbeeTransform = gameSceneCont.getFrisbee().transform;
		if (halo != null) halo.enabled = true;		
		// The guard keeps the radius multiplier from being applied again each time init runs,
		// which would compound it.
		if (!hasSetInitialTransform) {
			initialPosition = starModel.position;
			initialRotation = starModel.rotation;
			initialScale = starModel.localScale;			
			MeshFilter meshFilter = starModel.GetComponent(typeof(MeshFilter)) as MeshFilter;
			// The mesh and material are stored so setToStar can undo a later setToCoin.
			initialMesh = meshFilter.mesh;
			initialMaterial = starModel.renderer.material;
			
			hasSetInitialTransform = true;
			
			(collider as SphereCollider).radius *= gameSceneCont.getStarMagnetColliderSizeMultiplier();
		} else {
			starModel.position = initialPosition;
			starModel.rotation = initialRotation;
			starModel.localScale = initialScale;
		}
	}
	
	public virtual void Update() {
		if (starModel.gameObject.active) {
			if (!hit) {
				starModel.Rotate(0, Time.deltaTime * STAR_ROTATION_SPEED_Z, 0);
			} else {
				// HIT_ANI_SPEED 4 makes the collect animation last 0.25 s.
				hitAniFactor = Mathf.Clamp01(hitAniFactor + HIT_ANI_SPEED * Time.deltaTime);
				if (hitAniFactor == 1) {
					starModel.gameObject.active = false;
				} else {
					starModel.Rotate(390 * Time.deltaTime, 330 * Time.deltaTime, 270 * Time.deltaTime);
					starModel.localScale = initialScale * (1 - hitAniFactor);
					// The Lerp factor starts at 0.5, so the model jumps halfway to the frisbee. It
					// reaches the frisbee once hitAniFactor hits 0.5, about 0.125 s in, and then
					// follows the frisbee while shrinking.
					starModel.position = Vector3.Lerp(initialPosition, frisbeeTransform.position, HIT_POSITION_BASE_LERP + hitAniFactor);
				}
			}
		}
	}
	
	public virtual void OnTriggerEnter(Collider other) {
		// This guard counts only the first frisbee contact. Repeated trigger entries can't score
		// twice before init clears hit.
		if (hit) return;
		if (other.gameObject.layer != 9) return;
		hit = true;
		if (halo != null) halo.enabled = false;
		if (isCoin) gameSceneCont.coinPickedUp();
		else gameSceneCont.starPickedUp();
	}
	
	public virtual void setToCoin(Mesh coinMesh, Material coinMaterial) {
		MeshFilter meshFilter = starModel.GetComponent(typeof(MeshFilter)) as MeshFilter;
		meshFilter.mesh = coinMesh;
		starModel.renderer.material = coinMaterial;
		isCoin = true;
	}
	
	public virtual void setToStar() {
		// Calling this on a pickup that is already a star only logs an error and changes nothing.
		if (isCoin) {
			MeshFilter meshFilter = starModel.GetComponent(typeof(MeshFilter)) as MeshFilter;
			meshFilter.mesh = initialMesh;
			starModel.renderer.material = initialMaterial;
			isCoin = false;
		} else {
			Debug.LogError("Star is not set to coin");
		}
	}
	
	public virtual bool isSetToCoin() {
		return isCoin;
	}
}
