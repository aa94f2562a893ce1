/*
 * Moves this object toward the target's position while follow is true, one fixed step per physics
 * tick. FollowerTrigger is what sets follow.
 */
using UnityEngine;

[System.Serializable]
public class Follower : MonoBehaviour {
	
	public GameObject target;
	
	public Collider trigger;

	public float speed;
	public bool follow;
	
	void Start () {
	
	}
	
	void FixedUpdate () {
	
			if(follow){
		
				// Each axis is stepped by speed on its own, whatever the distance, and no axis
				// moves when the coordinates are equal. A target off on both x and y is approached
				// by speed on both at once, so diagonal approach is faster than straight approach.
				if(transform.position.x < target.transform.position.x){
					transform.position = new Vector3(transform.position.x + speed, transform.position.y, transform.position.z);
				}else if(transform.position.x > target.transform.position.x){
					transform.position = new Vector3(transform.position.x - speed, transform.position.y, transform.position.z);
				}
				
				if(transform.position.y < target.transform.position.y){
					transform.position = new Vector3(transform.position.x, transform.position.y + speed, transform.position.z);
				}else if(transform.position.y > target.transform.position.y){
					transform.position = new Vector3(transform.position.x, transform.position.y - speed, transform.position.z);
				}
				
				if(transform.position.z < target.transform.position.z){
					transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + speed);
				}else if(transform.position.z > target.transform.position.z){
					transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - speed);
				}						
		
			}		
	
	}
}
