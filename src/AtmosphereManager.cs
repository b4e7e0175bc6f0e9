/*
 * Picks one of three lighting presets at start and pushes it into the scene: sun light, fog,
 * ambient light, skybox and the ocean material's two colours. ApplyAtmosphere copies the
 * AtmosParam at index CurrentAtmos, then a switch on that index sets the truck-light and rain
 * flags, turns the sun on or off and overwrites the fog end distance with a random value.
 */
using UnityEngine;
using System;

public class AtmosphereManager : MonoBehaviour {

    [Serializable]
    public class AtmosParam
    {
        public string Name;

        public Color fogcolor;
        public int fogEnd;

        public float AmbientIntensity;
        public Color Ambientcolor;

        public float SunIntesity;
        public Color SunColor;

        public Material SkyBoxMat;

        public Color WatterBottom;
        public Color WatterTop;
    }

    public AtmosParam[] MyAtmos;
    public Light Sun;
    public MeshRenderer OceanMesh;
    public bool NeedTruckLight;
    public bool CanRain;
    public int CurrentAtmos = 1;

    // Use this for initialization
    void Start () {
        // Random.Range with int arguments excludes the upper bound, so this yields 0, 1 or 2, and
        // MyAtmos needs at least three entries.
        int randomAtmos = UnityEngine.Random.Range(0, 3);
        CurrentAtmos = randomAtmos;
        ApplyAtmosphere();
    }

    public void ApplyAtmosphere()
    {
        Sun.color = MyAtmos[CurrentAtmos].SunColor;
        Sun.intensity = MyAtmos[CurrentAtmos].SunIntesity;
        RenderSettings.fogColor = MyAtmos[CurrentAtmos].fogcolor;
        RenderSettings.fogEndDistance = MyAtmos[CurrentAtmos].fogEnd;
        RenderSettings.ambientIntensity = MyAtmos[CurrentAtmos].AmbientIntensity;
        RenderSettings.ambientSkyColor = MyAtmos[CurrentAtmos].Ambientcolor;
        RenderSettings.skybox = MyAtmos[CurrentAtmos].SkyBoxMat;
        OceanMesh.material.SetColor("Bottom Color", MyAtmos[CurrentAtmos].WatterBottom);
        OceanMesh.material.SetColor("Top Color", MyAtmos[CurrentAtmos].WatterTop);

        // Runs after the generic copy, so for indexes 0 to 2 the random distance replaces the
        // preset's fogEnd; for example, case 0 picks an int from 100 to 249.
        switch (CurrentAtmos)
        {
            case 0://Sunset
                NeedTruckLight = false;
                CanRain = true;
                Sun.enabled = true;
                RenderSettings.fogEndDistance = UnityEngine.Random.Range(100, 250);//Depth darkness range
                break;
            case 1://City/Day
                NeedTruckLight = false;
                CanRain = false;
                Sun.enabled = true;
                RenderSettings.fogEndDistance = UnityEngine.Random.Range(150, 250);//Depth darkness range
                break;
            case 2://Night
                NeedTruckLight = true;
                CanRain = true;
                Sun.enabled = false;
                RenderSettings.fogEndDistance = UnityEngine.Random.Range(150, 300);//Depth darkness range
                break;
        }
    }
}
