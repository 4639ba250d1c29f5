/*
 * Switches the view to whichever replayCam-tagged camera is nearest the object tagged player.
 * Cameras are collected once in Awake, and each LateUpdate compares squared distances, disables
 * the previous camera and enables the nearest; on the first frame the previous camera is the main
 * one.
 */
using UnityEngine;

public class ReplayCameraController : MonoBehaviour
{
    private GameObject[] gos;
    private Transform playerTrans;
    private Vector3 playerPos;
    private GameObject closest;
    private float distance;
    private GameObject go;
    private GameObject prevCam;

    private void Awake()
    {
        gos = GameObject.FindGameObjectsWithTag("replayCam");
    }

    private void Start()
    {
        prevCam = Camera.main.gameObject;
        playerTrans = GameObject.FindWithTag("player").transform;
    }

    private void LateUpdate()
    {
        playerPos = playerTrans.position;
        distance = Mathf.Infinity;
        for (int i = 0; i < gos.Length; i++)
        {
            go = gos[i];
            Vector3 diff = go.transform.position - playerPos;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closest = go;
                distance = curDistance;
            }
        }

        // The disable comes before the enable, so if the nearest camera is unchanged it stays
        // enabled.
        prevCam.GetComponent<Camera>().enabled = false;
        closest.GetComponent<Camera>().enabled = true;
        prevCam = closest;
    }
}
