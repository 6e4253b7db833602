/*
 * An id and texture pair that Base.AddUserPhoto caches in userPhoto.
 */
using UnityEngine;
    
    
public struct UserPhoto {
	
	public UserPhoto(string newid, Texture2D newphoto){
		id = newid;
		photo = newphoto;
	}
	
	public string id;
	public Texture2D photo;
}
