/*
 * A handheld tool that links or pushes physics objects hit by a ray from muzzle. The height of
 * togglelever selects one of five modes: none, hinge, fixed, spring or force. Each mode shows its
 * indicator object and sets buttonlever's pose. In a joint mode, one trigger pull picks objA, and
 * a later pull on a different body picks objB. objB then gets the joint to objA and a ToolGunLine
 * to draw it. Force mode pushes the hit body instead. isFired limits each pull to one action.
 */
using BepInEx;
using FistVR;
using UnityEngine;


namespace PrineRen
{ 
    public class ToolGun: MonoBehaviour
    {

		public GameObject none;
		
		public GameObject hinge;
		
		public GameObject fix;
      
		public GameObject spring;

        public GameObject force;

        public GameObject triggergeo;

        public FVRViveHand hand;

        public FVRPhysicalObject mainobj;
		
		public GameObject trigger;
		
		public GameObject togglelever;
		
		public GameObject buttonlever;
		
		public bool isFired = false;
		
		/// <summary>
		/// The first pick stays stored across pulls and mode changes, so a body picked in one mode
		/// can be joined in another.
		/// </summary>
		public GameObject objA;
		
		public GameObject objB;
		
		public Transform muzzle;
		
		public LayerMask lm;
		
		public Material mathinge;
		
		public Material matspring;
		
		public Material matfixed;

		public AudioEvent fire;
		
		private void Start()
		{
			
		}
		
		private void Update()
		{
			
			// Re-arming needs the trigger back under 5 degrees, while firing needs it past 10.
			// Between the two, nothing happens.
			if (trigger.transform.localEulerAngles.x < 5 && isFired == true) {
				
				isFired = false;
				
			}

            // Lever height bands: below 0.5 none, 0.5 to 1.5 hinge, 1.5 to 2.5 fixed, 2.5 to 3.5
            // spring, above 3.5 force. At exactly 0.5, 1.5, 2.5 or 3.5 no band matches, so
            // indicators keep their state and nothing fires.
            if (togglelever.transform.localPosition.y < 0.5)
            {
                none.SetActive(true);

                hinge.SetActive(false);

                fix.SetActive(false);

                spring.SetActive(false);

                force.SetActive(false);

                buttonlever.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            
			if (togglelever.transform.localPosition.y > 0.5)
            {
                if (togglelever.transform.localPosition.y < 1.5)
                {
                    none.SetActive(false);

                    hinge.SetActive(true);

                    fix.SetActive(false);

                    spring.SetActive(false);

                    force.SetActive(false);

                    buttonlever.transform.localEulerAngles = new Vector3(20, 0, 0);

                    if (trigger.transform.localEulerAngles.x > 10 && isFired == false)
                    {

                        RaycastHit hit;

                        // The return value is not used. On a miss, hit keeps its default, its
                        // rigidbody reads as null and nothing is picked, but the sound still plays
                        // and the pull is spent.
                        Physics.Raycast(muzzle.position, muzzle.forward, out hit, 1000f, lm);

                        if (hit.rigidbody != null)
                        {
                            
                            if (objA == null)
                            {


                                 objA = hit.rigidbody.gameObject;

                            }

                            else if (objA != null)
                            {

                                objB = hit.rigidbody.gameObject;

                                // Picking the same body twice makes no joint, but both picks are
                                // still cleared below.
                                if (objB != objA)
                                {



                                    // Only linear motion is locked; angular axes keep the
                                    // ConfigurableJoint default of free, so objB can turn about
                                    // the anchor but not slide.
                                    ConfigurableJoint joint = objB.AddComponent<ConfigurableJoint>();

                                    joint.connectedBody = objA.GetComponent<Rigidbody>();

                                    joint.xMotion = ConfigurableJointMotion.Locked;

                                    joint.yMotion = ConfigurableJointMotion.Locked;

                                    joint.zMotion = ConfigurableJointMotion.Locked;



                                    // The line component goes on objB, the same object that holds
                                    // the joint.
                                    ToolGunLine line = objB.AddComponent<ToolGunLine>();

                                    line.objA = objA;

                                    line.objB = objB;

                                    line.mat = mathinge;

                                }

                                objA = null;

                                objB = null;

                            }
                        }
                        SM.PlayGenericSound(fire, transform.position);
                        isFired = true;

                    } 
				}
                
			}
			
			if (togglelever.transform.localPosition.y > 1.5)
            {
                if (togglelever.transform.localPosition.y < 2.5)
                {
                    none.SetActive(false);

                    hinge.SetActive(false);

                    fix.SetActive(true);

                    spring.SetActive(false);

                    force.SetActive(false);

                    buttonlever.transform.localEulerAngles = new Vector3(0, 355, 345);

                    if (trigger.transform.localEulerAngles.x > 10 && isFired == false)
                    {

                        RaycastHit hit;

                        Physics.Raycast(muzzle.position, muzzle.forward, out hit, 1000f, lm);

                        if (hit.rigidbody != null)
                        {
                            if (objA == null)
                            {



                                objA = hit.rigidbody.gameObject;

                            }

                            else if (objA != null)
                            {

                                objB = hit.rigidbody.gameObject;

                                if (objB != objA)
                                {




                                    FixedJoint joint = objB.AddComponent<FixedJoint>();

                                    joint.connectedBody = objA.GetComponent<Rigidbody>();





                                    ToolGunLine line = objB.AddComponent<ToolGunLine>();

                                    line.objA = objA;

                                    line.objB = objB;

                                    line.mat = matfixed;

                                }

                                objA = null;

                                objB = null;

                            }
                        }
                        SM.PlayGenericSound(fire, transform.position);
                        isFired = true;

                    } 
				}
                
			}
			
			if (togglelever.transform.localPosition.y > 2.5)
            {
                if(togglelever.transform.localPosition.y < 3.5)
                {
                    none.SetActive(false);

                    hinge.SetActive(false);

                    fix.SetActive(false);

                    spring.SetActive(true);

                    force.SetActive(false);

                    buttonlever.transform.localEulerAngles = new Vector3(340, 0, 0);

                    if (trigger.transform.localEulerAngles.x > 10 && isFired == false)
                    {

                        RaycastHit hit;

                        Physics.Raycast(muzzle.position, muzzle.forward, out hit, 1000f, lm);

                        if (hit.rigidbody != null)
                        {
                            if (objA == null)
                            {



                                objA = hit.rigidbody.gameObject;

                            }

                            else if (objA != null)
                            {

                                objB = hit.rigidbody.gameObject;

                                if (objB != objA)
                                {




                                    SpringJoint joint = objB.AddComponent<SpringJoint>();

                                    joint.connectedBody = objA.GetComponent<Rigidbody>();

                                    joint.spring = 25f;

                                    joint.damper = 5f;

                                    joint.tolerance = 0.025f;

                                    // Both anchors are at local zero with auto-configure off, so
                                    // the spring acts between the two objects' own origins.
                                    joint.anchor = new Vector3(0, 0, 0);

                                    joint.autoConfigureConnectedAnchor = false;

                                    joint.connectedAnchor = new Vector3(0, 0, 0);







                                    ToolGunLine line = objB.AddComponent<ToolGunLine>();

                                    line.objA = objA;

                                    line.objB = objB;

                                    line.mat = matspring;

                                }

                                objA = null;

                                objB = null;

                            }
                        }
                        SM.PlayGenericSound(fire, transform.position);
                        isFired = true;

                    } 
				}

            }

            if (togglelever.transform.localPosition.y > 3.5)
            {
                none.SetActive(false);

                hinge.SetActive(false);

                fix.SetActive(false);

                spring.SetActive(false);

                force.SetActive(true);

                buttonlever.transform.localEulerAngles = new Vector3(0, 5, 15);

                if (trigger.transform.localEulerAngles.x > 10 && isFired == false)
                {

                    RaycastHit hit;

                    Physics.Raycast(muzzle.position, muzzle.forward, out hit, 1000f, lm);

                    if (hit.rigidbody != null)
                    {
                        // VelocityChange ignores mass, so any body hit gets 20 units per second
                        // added along the inverse of the hit normal, which is into the surface.
                        hit.rigidbody.AddForce(hit.normal * -20, ForceMode.VelocityChange);
                    }
                    SM.PlayGenericSound(fire, transform.position);
                    isFired = true;

                }

            }

            // Together with the next block, this leaves hand as the grabbing hand while the tool
            // is held and null otherwise.
            if (mainobj.m_hand == null || hand == null || objA == null || objB == null)
            {

                hand = null;

            }
            if (mainobj.m_hand != null)
            {
                hand = mainobj.m_hand;

                if(hand != null)
                {
                    // triggergeo is posed from controller input, while firing reads the trigger
                    // object's angle.
                    if (hand.Input.TriggerPressed)
                    {
                        triggergeo.transform.localEulerAngles = new Vector3(90, 0, 0);
                    }
                    else
                    {
                        triggergeo.transform.localEulerAngles = new Vector3(0, 0, 0);
                    }
                }
            }
		}
    }
	
	/// <summary>
	/// Draws a 1 cm line between a joined pair. The LineRenderer is added once, on a new child of
	/// objB, on the first frame both objects exist.
	/// </summary>
	public class ToolGunLine: MonoBehaviour
	{
		
		public Material mat;
		
		public GameObject objA;
		
		public GameObject objB;
		
		public LineRenderer LR;
		
		/// <summary>
		/// Once this is true, no new line object is ever made, even after LR is cleared.
		/// </summary>
		public bool rendered = false;
		
		private void Start()
		{
			
		}
		
		private void Update()
		{
			
			if (objA != null & objB != null) {
				
				if (!rendered) {
					
					// The line object is parented to objB. LineRenderer positions are in world
					// space by default, so the parenting does not shift what is drawn.
					LR = new GameObject("ToolGunLine").AddComponent<LineRenderer>();
					
					LR.transform.SetParent(objB.transform);
					
					rendered = true;
					
				}
				
				
				if (LR != null) {
					
					LR.material = mat;
					
					LR.SetPosition(0, objA.transform.position);
					
					LR.SetPosition(1, objB.transform.position);
					
					LR.startWidth = 0.01f;
					
					LR.endWidth = 0.01f;
					
				}
			
			}
			
			// When either end is gone, the reference is dropped and updates stop. If only objA is
			// gone, the line object stays under objB with its last positions.
			if(objA == null || objB == null)
			{
				
				LR = null;
				
			}
	        
		}
		
	}
}
