/*
 * A trigger hook that calls OurRoom on objects tagged "Audio Room" when it enters them.
 */
using UnityEngine;

public class AudioRoomSizeController : MonoBehaviour
{
    public void OnTriggerEnter(Collider col)
    {
        if(col.tag == "Audio Room")
        {
            // SendMessage calls OurRoom on every MonoBehaviour on the collider's GameObject that
            // defines it.
            col.SendMessage("OurRoom");
        }
    }
}
