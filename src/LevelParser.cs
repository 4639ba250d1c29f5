/*
 * Turns marker objects in a loaded level into gameplay setup. setupLevel walks the whole hierarchy
 * above "environment", and iterate matches each lowercased name against marker substrings. Each
 * matching helper configures the marker's parent with a collider, tag, layer, hidden renderer, and
 * sometimes a Rigidbody or Camera, and most then destroy the marker. Intro, replay, spawn and lap
 * points and the player start are registered on the GameController singleton, and the intro,
 * replay and lap lists are then sorted by name. setupCheckpoints must run after the walk, since it
 * finds the CheckPoint components the walk added and chains them into a loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelParser: MonoBehaviour
{

    private ArrayList checkPoints = new ArrayList();

    /// <summary>
    /// The three GameController lists are sorted in place, by name and without regard to case, so
    /// Cam_1, cam_2, CAM_3 keep that order; the comparison is lexical, so cam_10 sorts before
    /// cam_2.
    /// </summary>
    public void setupLevel(UnityEngine.Object aParent, string aLevelName)
    {
        Transform rootT = GameObject.Find("environment").transform;
        // Climbing to the topmost ancestor means siblings of "environment" are parsed too.
        rootT = rootT.root;
        iterate(rootT);
        ArrayList objs = GameController.GetInstance().IntroPointList;
        objs.Sort(new GameObjectSorter());
        objs = GameController.GetInstance().ReplayPointList;
        objs.Sort(new GameObjectSorter());
        objs = GameController.GetInstance().LapPointList;
        objs.Sort(new GameObjectSorter());
    }

    /// <summary>
    /// Destroys the child named "dynamic" only when removeIt is true; otherwise it does nothing.
    /// </summary>
    private void RemoveDynamic(Transform rootT, bool removeIt)
    {
        if (removeIt)
        {
            GameObject dynamicGO = GameUtil.FindChildByName(rootT.gameObject, "dynamic", false);
            Destroy(dynamicGO);
        }
    }

    public void setupCheckpoints()
    {
        CheckPoint[] allCPs = FindObjectsOfType<CheckPoint>();
        Debug.Log("Found " + allCPs.Length);
        List<CheckPoint> checkPointList = new List<CheckPoint>(allCPs);
        // The sort is by name, lexical and ignoring case, so cp1, CP2, cp3 chain in that order
        // while cp10 would come before cp2.
        checkPointList.Sort((CheckPoint lhs, CheckPoint rhs) => new CaseInsensitiveComparer().Compare(lhs.name, rhs.name));
        // Each checkpoint but the last gets its successor and a unit vector pointing to it; the
        // last one is handled by the wraparound below.
        for (int i = 0; i < checkPointList.Count - 1; i++)
        {
            CheckPoint checkPoint = checkPointList[i];
            CheckPoint nextCheckPoint = checkPointList[i + 1];
            checkPoint.nextCheckPoint = nextCheckPoint;
            checkPoint.trackDirection = (nextCheckPoint.transform.position - checkPoint.transform.position).normalized;
        }

        // Closing the loop makes cp1, cp2, cp3 chain as cp1→cp2→cp3→cp1.
        if (checkPointList.Count > 1)
        {
            CheckPoint checkPoint = checkPointList[checkPointList.Count - 1];
            CheckPoint nextCheckPoint = checkPointList[0];
            checkPoint.nextCheckPoint = nextCheckPoint;
            checkPoint.trackDirection = (nextCheckPoint.transform.position - checkPoint.transform.position).normalized;
        }

        // A single checkpoint gets no link but still marks the lap; only zero is reported missing.
        if (checkPointList.Count > 0)
        {
            CheckPoint checkPoint = checkPointList[0];
            GameController.GetInstance().lapGo = checkPoint.gameObject;
        }
        else
        {
            Debug.LogError("Found no checkpoints");
        }
    }

    /// <summary>
    /// Matching is by substring of the lowercased name, so "Wall_BOX_COLLIDER_2" hits box_collider,
    /// and a name holding several markers runs every matching branch in the order below.
    /// </summary>
    void iterate(Transform t)
    {
        string lowerTrKey = t.name.ToLower();

        if (lowerTrKey.IndexOf("switch_collider") > -1)
        {
            createSwitchCollider(t);
        }

        if (lowerTrKey.IndexOf("replay_camera") > -1)
        {
            setupReplayPoint(t);
        }

        if (lowerTrKey.IndexOf("preview_camera") > -1)
        {
            setupIntroPoint(t);
        }

        if (lowerTrKey.IndexOf("spawn_location") > -1)
        {
            setupSpawnPoint(t);
        }

        if (lowerTrKey.IndexOf("checkpoint_trigger") > -1)
        {
            setupCheckPoint(t);
        }

        // createBoxCollider sets layer 8 and a solid collider, and the two lines after it override
        // both, so they must stay after the call.
        if (lowerTrKey.IndexOf("stopfall_trigger") > -1)
        {
            createBoxCollider(t);
            t.parent.GetComponent<Collider>().isTrigger = true;
            t.parent.gameObject.layer = 19;
        }

        // createMeshCollider sets layer 8 and keeps the marker. The trigger flag and layer 13 are
        // applied afterward, and the ditch branch does the same with layer 18.
        if (lowerTrKey.IndexOf("zone_trigger") > -1)
        {
            MeshCollider mc = createMeshCollider(t);
            mc.isTrigger = true;
            t.parent.gameObject.layer = 13;
        }

        if (lowerTrKey.IndexOf("ditch_trigger") > -1)
        {
            MeshCollider mc = createMeshCollider(t);
            mc.isTrigger = true;
            t.parent.gameObject.layer = 18;
        }

        if (lowerTrKey.IndexOf("status_trigger") > -1)
        {
            setupLapPoint(t);
        }

        if (lowerTrKey.IndexOf("box_collider") > -1)
        {
            createBoxCollider(t);
        }

        if (lowerTrKey.IndexOf("rigidbody_light") > -1)
        {
            setupLightRB(t);
        }

        if (lowerTrKey.IndexOf("rigidbody_medium") > -1)
        {
            setupMediumRB(t);
        }

        if (lowerTrKey.IndexOf("rigidbody_heavy") > -1)
        {
            setupHeavyRB(t);
        }

        // Besides gaining the collider, the parent is renamed env_mesh, and the marker is kept.
        if (lowerTrKey.IndexOf("mesh_collider") > -1)
        {
            createMeshCollider(t);
            t.parent.name = "env_mesh";
        }

        if (lowerTrKey.IndexOf("start_position") > -1)
        {
            createPlayer(t);
        }
        
        // Children are still visited after a helper destroys t, because Unity defers Destroy to
        // the end of the frame, so markers nested under a marker are processed too.
        foreach (Transform child in t)
        {
            iterate(child);
        }
    }

    /// <summary>
    /// The three rigidbody helpers differ only in mass and drag. Light uses mass 1 and drag 1,
    /// medium uses 5 and 0.5, heavy uses 100 and 1.
    /// </summary>
    private void setupLightRB(Transform t)
    {
        // Each rigidbody helper gives the parent a BoxCollider and a Rigidbody, tags it collision,
        // sets layer 20 and destroys the marker.
        t.parent.gameObject.AddComponent<BoxCollider>();
        t.parent.gameObject.tag = "collision";
        t.parent.gameObject.layer = 20;
        Rigidbody rb = (Rigidbody)t.parent.gameObject.AddComponent(typeof(Rigidbody));
        rb.mass = 1.0f;
        rb.drag = 1.0f;
        Destroy(t.gameObject);        
    }

    private void setupMediumRB(Transform t)
    {
        t.parent.gameObject.AddComponent<BoxCollider>();
        t.parent.gameObject.tag = "collision";
        t.parent.gameObject.layer = 20;
        t.parent.gameObject.AddComponent(typeof(Rigidbody));
        t.parent.GetComponent<Rigidbody>().mass = 5.0f;
        t.parent.GetComponent<Rigidbody>().drag = 0.5f;
        Destroy(t.gameObject);
    }

    private void setupHeavyRB(Transform t)
    {
        t.parent.gameObject.AddComponent<BoxCollider>();
        t.parent.gameObject.tag = "collision";
        t.parent.gameObject.layer = 20;
        t.parent.gameObject.AddComponent(typeof(Rigidbody));
        t.parent.GetComponent<Rigidbody>().mass = 100.0f;
        t.parent.GetComponent<Rigidbody>().drag = 1.0f;
        Destroy(t.gameObject);
    }

    /// <summary>
    /// Turns the parent into a disabled camera tagged replayCam, which ReplayCameraController later
    /// looks for, and registers it with GameController.
    /// </summary>
    private void setupReplayPoint(Transform t)
    {
        t.parent.gameObject.tag = "replayCam";
        t.parent.gameObject.layer = 15;

        // Position and rotation are saved first because Camera.CopyFrom also moves this camera's
        // transform to match the main camera; they are restored right after the copy.
        Vector3 position = t.parent.transform.position;
        Quaternion rotation = t.parent.transform.rotation;
        Camera theCamera = t.parent.gameObject.AddComponent<Camera>();
        theCamera.CopyFrom(Camera.main);
        theCamera.transform.position = position;
        theCamera.transform.rotation = rotation;
        theCamera.enabled = false;
        // The field of view comes from the ReplayCamFov preference, or 15 if that key is unset.
        theCamera.fieldOfView = PlayerPrefs.GetInt("ReplayCamFov", 15);

        if (t.parent.GetComponent<Renderer>())
        {
            t.parent.GetComponent<Renderer>().enabled = false;
        }

        GameController.GetInstance().AddReplayPoint(t.parent.gameObject);

        Destroy(t.gameObject);
    }

    /// <summary>
    /// Intro and spawn points get the same setup: tag collision, layer 8, a hidden renderer,
    /// registration on GameController, and the marker destroyed.
    /// </summary>
    private void setupIntroPoint(Transform t)
    {
        t.parent.gameObject.tag = "collision";
        t.parent.gameObject.layer = 8;

        if (t.parent.GetComponent<Renderer>())
        {
            t.parent.GetComponent<Renderer>().enabled = false;
        }

        GameController.GetInstance().AddIntroPoint(t.parent.gameObject);

        Destroy(t.gameObject);
    }

    private void setupSpawnPoint(Transform t)
    {
        t.parent.gameObject.tag = "collision";
        t.parent.gameObject.layer = 8;

        if (t.parent.GetComponent<Renderer>())
        {
            t.parent.GetComponent<Renderer>().enabled = false;
        }

        GameController.GetInstance().AddSpawnPoint(t.parent.gameObject);

        Destroy(t.gameObject);
    }

    /// <summary>
    /// The CheckPoint component added here gets its successor and direction later, from
    /// setupCheckpoints.
    /// </summary>
    private void setupCheckPoint(Transform t)
    {
        BoxCollider boxCollider = t.parent.gameObject.AddComponent(typeof (BoxCollider)) as BoxCollider;
        boxCollider.isTrigger = true;
        checkPoints.Add(t.parent.gameObject.AddComponent<CheckPoint>());
        t.parent.gameObject.tag = "CheckPoint";
        t.parent.gameObject.layer = 12;

        if (t.parent.GetComponent<Renderer>())
        {
            t.parent.GetComponent<Renderer>().enabled = false;
        }

        Destroy(t.gameObject);
    }

    /// <summary>
    /// Lap points get a trigger box and layer 21, but their tag is left unchanged.
    /// </summary>
    private void setupLapPoint(Transform t)
    {
        BoxCollider boxCollider = t.parent.gameObject.AddComponent(typeof (BoxCollider)) as BoxCollider;
        boxCollider.isTrigger = true;
        t.parent.gameObject.layer = 21;

        if (t.parent.GetComponent<Renderer>())
        {
            t.parent.GetComponent<Renderer>().enabled = false;
        }

        GameController.GetInstance().AddLapPoint(t.parent.gameObject);

        Destroy(t.gameObject);
    }

    /// <summary>
    /// Returns the new collider so callers can make it a trigger or change its layer; unlike the
    /// other helpers, it does not destroy the marker.
    /// </summary>
    private MeshCollider createMeshCollider(Transform t)
    {
        MeshCollider mc = t.parent.gameObject.AddComponent<MeshCollider>();
        t.parent.gameObject.tag = "collision";
        t.parent.gameObject.layer = 8;

        if (t.parent.GetComponent<Renderer>())
        {
            t.parent.GetComponent<Renderer>().enabled = false;
        }

        return mc;
    }

    private void createBoxCollider(Transform t)
    {
        t.parent.gameObject.AddComponent<BoxCollider>();
        t.parent.gameObject.tag = "collision";
        t.parent.gameObject.layer = 8;

        if (t.parent.GetComponent<Renderer>())
        {
            t.parent.GetComponent<Renderer>().enabled = false;
        }

        Destroy(t.gameObject);
    }

    private void createSwitchCollider(Transform t)
    {
        t.parent.gameObject.AddComponent<MeshCollider>();
        t.parent.gameObject.tag = "switchcollision";
        t.parent.gameObject.layer = 8;

        if (t.parent.GetComponent<Renderer>())
        {
            t.parent.GetComponent<Renderer>().enabled = false;
        }

        Destroy(t.gameObject);
    }

    /// <summary>
    /// Each start_position marker overwrites PlayerStartGO, so the last one visited wins.
    /// </summary>
    private void createPlayer(Transform t)
    {
        GameController.GetInstance().PlayerStartGO = t.parent.gameObject;
        if (t.parent.GetComponent<Renderer>())
        {
            t.parent.GetComponent<Renderer>().enabled = false;
        }

        Destroy(t.gameObject);
    }

    /// <summary>
    /// The casts throw InvalidCastException if the list holds anything other than a GameObject.
    /// </summary>
    public class GameObjectSorter : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            return new CaseInsensitiveComparer().Compare(((GameObject)x).name, ((GameObject)y).name);
        }
    }

    public class checkPointSorter : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            return new CaseInsensitiveComparer().Compare(((CheckPoint)x).name, ((CheckPoint)y).name);
        }
    }
}
