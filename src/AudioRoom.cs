/*
 * Marks an audio zone whose roomSize is sent to the FMOD global parameter "Room Size" when OurRoom
 * runs. In the editor it draws a wire box at the object's position, scaled by localScale and
 * colored by size.
 */
using UnityEngine;
using FMODUnity;

public class AudioRoom : MonoBehaviour
{
    [Range(1, 4)]
    public int roomSize = 1;
    bool showBox;

    public void OurRoom()
    {
        RuntimeManager.StudioSystem.setParameterByName("Room Size", roomSize);
    }

    private void OnDrawGizmos()
    {
        if (roomSize == 1)
        {
            Gizmos.color = Color.green;
        }
        else if (roomSize == 2)
        {
            Gizmos.color = Color.yellow;
        }
        else if (roomSize == 3)
        {
            Gizmos.color = Color.red;
        }

        Gizmos.DrawWireCube(transform.position, transform.localScale);
    }
}
