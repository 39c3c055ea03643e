/*
 * Picks one of three preset render-distance profiles from the saved "QUALITY" PlayerPrefs string.
 * It applies that profile's fog settings globally, then gives every listed camera the profile's
 * per-layer cull distances and far clip plane, once at start. Any other value, including a missing
 * key, falls back to the low profile.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraCullingMask : MonoBehaviour {
    public List<Camera> cameras;
    public Projector shadowProjector;
    public float low1 = 25f, low2 = 33f, low3 = 70f, lowPlane = 40f, lowStart=25.0f,lowEnd=45.0f, lowDensity=0.02f;
    public bool lowFog = true;
    public float med1 = 40f, med2 = 67f, med3 = 125f, medplane = 85f, medStart=45.0f, medEnd =84.0f, medDensity=0.01f;
    public bool medFog = true;
    public float high1 = 75, high2 = 100, high3 = 215f, highPlane = 150f,highStart=75.0f,highEnd=149.0f,highDensity=0.01f;
    public bool highFog = true;

    void Start() {

        string quality = "NEW_LOW";
        if (PlayerPrefs.HasKey("QUALITY")) {
            quality = PlayerPrefs.GetString("QUALITY");
        }

        float plane = 40f;
        // Unity expects one entry per layer, 32 in all. Entries left at 0 make that layer use the
        // camera's far clip plane instead of a custom cull distance.
        float[] dist = new float[32];
        if (quality == "NEW_HIGH") {
            dist[15] = high1;
            dist[16] = high2;
            // In every profile, layers 10 and 20 share layer 16's middle distance.
            dist[10] = high2;
            dist[20] = high2;
            dist[17] = high3;
            RenderSettings.fog = highFog;
            RenderSettings.fogStartDistance = highStart;
            RenderSettings.fogEndDistance = highEnd;
            RenderSettings.fogDensity = highDensity;
            plane = highPlane;
        } else if (quality == "NEW_MEDIUM") {
            dist[15] = med1;
            dist[16] = med2;
            dist[10] = med2;
            dist[20] = med2;
            dist[17] = med3;
            RenderSettings.fog = medFog;
            RenderSettings.fogStartDistance = medStart;
            RenderSettings.fogEndDistance = medEnd;
            RenderSettings.fogDensity = medDensity;
            plane = medplane;
        } else {
            dist[15] = low1;
            dist[16] = low2;
            dist[10] = low2;
            dist[20] = low2;
            dist[17] = low3;
            RenderSettings.fog = lowFog;
            RenderSettings.fogStartDistance = lowStart;
            RenderSettings.fogEndDistance = lowEnd;
            RenderSettings.fogDensity = lowDensity;
            plane = lowPlane;
        }
        
        // Fog is applied before these checks, so it still changes when no cameras are listed.
        if (cameras == null) {
            return;
        }
        if (cameras.Count == 0) {
            return;
        }

        foreach (Camera cam in cameras) {
            cam.layerCullDistances = dist;
            cam.farClipPlane = plane;
        }


    }
}
