/*
 * Tracks one air target and publishes it through mark, which is switched on while a target is held
 * and off otherwise. Candidates enter currentAI from trigger contacts with two specific names that
 * are more than 50 units above the radar. When no nearest candidate exists, or the last one was
 * over 1000 away, it falls back to an object found by name. Each frame it prunes currentAI and
 * picks the entry nearest to player as nearestAI, which the top of the next frame uses. While
 * tracking, it raises the elevation, enables spinning once the fold is up and aims lookAtObj at
 * the target.
 */
using BepInEx;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace PrineRen
{
    public class Radar1S91 : MonoBehaviour
    {

		public GameObject airtarg;
		
		public GameObject pointing;
	
		public NavMeshAgent agent;
		
		public GameObject rotbase;
		
		public GameObject rotbaseelev;
		
		public GameObject sradar;
		
		public RotateOverTime rot;
		
		public GameObject fradar;
		
        
		public GameObject radarfold;
		
		public GameObject fradarbase;
		
		Vector3 velocity;
		
		public GameObject mark;
		
		public Transform nearestAI;
		
		public GameObject lookAtObj;
		
		public Transform player;
		
		public LayerMask lm;
		
		public Transform radarpos;
		
		public List<Rigidbody> currentAI = null;
		
		public float distanceNearest = 0;
		
		public Vector3 fradarvel = Vector3.zero;
		
		public Vector3 sradarvel = Vector3.zero;
		
			/// <summary>
			/// Only contacts more than 50 units above the radar are added, and nothing stops a
			/// duplicate entry. A contact without a Rigidbody adds null, which the pruning loop
			/// later removes.
			/// </summary>
			void OnTriggerEnter(Collider other)
			{
				
				if(other.gameObject.name == "Sosig_Torso" || other.gameObject.name == "MIG29ATar") 
				
				{
					
					if(other.gameObject.transform.position.y - gameObject.transform.position.y > 50)
					
					{
				
					currentAI.Add(other.gameObject.GetComponent<Rigidbody>());
					
					}
				
				}
					
			}

	void Start()
        {

			
		}

        void Update()
        {
			
		Vector3 targetDir = (pointing.transform.position - fradar.transform.position).normalized;
        // The angle is taken from this transform's forward and divided by 20, then used as the
        // Slerp divisor. At 40 degrees, t is deltaTime/2, and smaller angles give larger steps.
        // Vector3.Angle is never negative.
        float angle = Vector3.Angle(transform.forward, targetDir) / 20;
               
		if (angle > 0.01 || angle < -0.01)
        {
                    
         fradar.transform.forward = Vector3.Slerp(fradar.transform.forward, targetDir, Time.deltaTime / angle).normalized ;
					
        }
                else
                {
                    transform.forward = Vector3.Slerp(transform.forward, targetDir, 1).normalized;
                }
               
        fradarbase.transform.eulerAngles = new Vector3(0, fradar.transform.eulerAngles.y, 0);
				
		// The fold follows rotbase height: below 0.008 it is folded (0), above it is raised (90).
		// At exactly 0.008 it keeps its last pose.
		if(rotbase.transform.localPosition.y < 0.008)
		
		{
			
		radarfold.transform.localEulerAngles = new Vector3(0, 0 ,0);
			
		}
		
		if(rotbase.transform.localPosition.y > 0.008)
		
		{
			
		radarfold.transform.localEulerAngles = new Vector3(90, 0 ,0);
			
		}

		// The fallback target is searched only when no nearest candidate is held or the last
		// tracked distance exceeded 1000.
		if(currentAI == null || nearestAI == null || distanceNearest > 1000) 

		{
			
			airtarg = GameObject.Find("F18_Steak(Clone)"); 
			
			if(airtarg != null)
			
			{
				
				if(radarfold.transform.localEulerAngles.x > 45)
				
				{
					
					rot.enabled = true;
					
				}
				
				rotbaseelev.transform.localEulerAngles = new Vector3(90, 0, 0);
			
				mark.SetActive(true);
			
				mark.transform.position = airtarg.transform.position;
			
				AxisLookAt(lookAtObj.transform, airtarg.transform.position, Vector3.forward);
			
				distanceNearest = Vector3.Distance(player.position, airtarg.transform.position);
				
				// Beyond 2000 the target is dropped, and the block below then clears mark in this
				// same frame.
				if(distanceNearest > 2000)
				
				{
					
					airtarg = null;
					
				}
				
			}
			
			if(airtarg == null)
			
			{
				
				mark.SetActive(false);
			
				mark.transform.localPosition = new Vector3(0, 0, 0);
			
				lookAtObj.transform.localEulerAngles = new Vector3(0, 0, 0);
				
				rot.enabled = false;
			
				sradar.transform.localEulerAngles = Vector3.SmoothDamp(sradar.transform.localEulerAngles, new Vector3(0, 0, 0), ref sradarvel, 1f);
			
				// localEulerAngles wrap at 360, so readings near 358 also count as back at rest
				// before the elevation is lowered.
				if(sradar.transform.localEulerAngles.y < 2 || sradar.transform.localEulerAngles.y > 358)
			
				{
				
				rotbaseelev.transform.localEulerAngles = new Vector3(0, 0, 0);
			}
				
			}
			
			
        }
				
		// This runs after the fallback block, so when both targets exist, the candidate from
		// currentAI is the one mark ends up on.
		if(nearestAI != null)
			
			{
				
				if(radarfold.transform.localEulerAngles.x > 45)
				
				{
					
					rot.enabled = true;
					
				}
				
				rotbaseelev.transform.localEulerAngles = new Vector3(90, 0, 0);
			
				mark.SetActive(true);
			
				mark.transform.position = nearestAI.position;
			
				AxisLookAt(lookAtObj.transform, nearestAI.position, Vector3.forward);
			
				distanceNearest = Vector3.Distance(player.position, nearestAI.position);
				
				if(distanceNearest > 2000)
				
				{
					
					nearestAI = null;
					
					mark.SetActive(false);
					
				}
				
			}

		
		AxisLookAt(mark.transform, lookAtObj.transform.position, Vector3.forward);
		
		

		if(currentAI != null) 
		
		{
			
			for(int i = 0; i < currentAI.Count; i++ )
		
			{
				
				// Entries that are destroyed or more than 2000 from the radar itself are dropped.
				// The nearest pick below is measured from player instead.
				if(currentAI[i] == null || Vector3.Distance(currentAI[i].gameObject.transform.position, gameObject.transform.position) > 2000)
				
			{
				
				currentAI.Remove(currentAI[i]);

				// Stepping back lets the entry that shifted into slot i be checked on the next
				// pass.
				i--;
				
			}
			
		}
			nearestAI = GetNearestGameObject(player, currentAI);
		}
		
		}

		void AxisLookAt(Transform tr_self, Vector3 lookPos, Vector3 directionAxis)
    {
        Quaternion rot = tr_self.rotation;
        Vector3 lookDir = lookPos - tr_self.position;
        Vector3 selfDir = tr_self.rotation * directionAxis;
        Vector3 normal = Vector3.Cross(selfDir, lookDir).normalized;
        float angle = Vector3.Angle(selfDir, lookDir);
        tr_self.rotation = Quaternion.AngleAxis(angle, normal) * rot;
        // Unlike the missile's version, this one zeroes roll after rotating, so marked objects
        // never tilt sideways.
        tr_self.localEulerAngles = new Vector3(tr_self.localEulerAngles.x, tr_self.localEulerAngles.y, 0);
    }

		/// <summary>
		/// Does a linear scan for the entry nearest to player. It returns null when the list is
		/// empty or its first entry is null, and on ties it keeps the earlier entry because the
		/// comparison is strict.
		/// </summary>
		public Transform GetNearestGameObject (Transform player, List<Rigidbody> objects) {
        Transform potentialTarget = null;

        if (objects.Count > 0 && objects[0] != null) {

			potentialTarget = objects[0].transform;

			float distanceMin = Vector3.Distance(player.position, objects[0].transform.position);
		
            for (int i = 1; i < objects.Count; i++) {
                float distance = Vector3.Distance(player.position, objects[i].transform.position);
                if (distanceMin > distance) {
                    distanceMin = distance;
					
                    potentialTarget = objects[i].transform;
					
                }
            }
        }

        return potentialTarget;
    }

}
}
