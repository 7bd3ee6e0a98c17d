/*
 * Copies this object's world position and rotation into a serializable PlayerSavedData when Save
 * is called; data is only created in Start, so Save relies on Start having run.
 */
using UnityEngine;
[System.Serializable]
public class PlayerSaveData : MonoBehaviour
{
    public    Vector3 position;
    public    Quaternion rotation;
    public PlayerSavedData data;

    void Start () {
        data = new PlayerSavedData();
    }

    public void Save() {
        data.position = transform.position;
        data.rotation = transform.rotation;
    }
}
[System.Serializable]
public class PlayerSavedData {
    public Vector3 position;
    public Quaternion rotation;
}
