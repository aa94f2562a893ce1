/*
 * The first time a Player-tagged collider enters this trigger, plays the target's audio and starts
 * its Follower. Later entries repeat nothing.
 */
using UnityEngine;

[System.Serializable]
public class FollowerTrigger : MonoBehaviour {
	
	public bool follow;
	
	public GameObject target;
	
	void OnTriggerEnter(Collider coll){
		
		if(coll.gameObject.tag.Equals("Player")){
			if(!follow){	
				AudioSource audioSource = (AudioSource)target.GetComponent(typeof(AudioSource));
				Follower follower = (Follower) target.GetComponent(typeof(Follower));
				audioSource.Play();
				follower.follow = true;
			}
			follow = true;
		}	
	}
	
}
