/*
 * Holds per-car recolor data: a list of swatches, each with two HSV shifts, plus two reference
 * colors with tolerances that go to a material's shader. GE_CarRecolors selects a swatch by index
 * and SetPropertiesToMaterial writes the reference settings and that swatch's raw shifts onto
 * fixed shader property names. GetSwatchColor1 and GetSwatchColor2 instead build a preview color
 * by treating saturation and value as offsets from 1 and converting through HsvToRgb. Indexes out
 * of range give black for colors and leave the material untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GE_CarColorSwatch
{
    /// <summary>
    /// Hue is in 0..1, and saturation and value are signed offsets in -1..1; the second set
    /// describes the second recolor.
    /// </summary>
    [Range(0f, 1f)]
    public float hue;
    [Range(-1f, 1f)]
    public float saturation;
    [Range(-1f, 1f)]
    public float valencey;
    [Space(10f)]
    [Range(0f, 1f)]
    public float hue2;
    [Range(-1f, 1f)]
    public float saturation2;
    [Range(-1f, 1f)]
    public float valencey2;

    public Color GetSwatchColor1()
    {
        // Offsets of 0 mean full saturation and value. For example, hue 0 with zero offsets gives
        // HSV (0,1,1), which converts to red (1,0,0).
        return HsvToRgb(new Vector3(hue, 1f + saturation, 1f + valencey));
    }

    public Color GetSwatchColor2()
    {
        return HsvToRgb(new Vector3(hue2, 1f + saturation2, 1f + valencey2));
    }

    //http://answers.unity3d.com/questions/701719/convert-hsv-to-rgb-colour.html
    private Color HsvToRgb(Vector3 HSV)
    {
        // The integer part of hue×6 picks one of six sectors and the fraction blends within it.
        // For example, hue 0.5 with S=V=1 gives 3, which takes the fourth branch and yields
        // (0,1,1), cyan.
        float HueTimesSix = HSV.x * 6f;
        float SatInv = 1f - HSV.y;
        float V_Sat = HSV.z * SatInv;
        Vector3 RGB;
        if (HueTimesSix < 1f)
        {
            RGB = new Vector3(HSV.z, HSV.z * (1f - HSV.y * (1f - (HueTimesSix - Mathf.Floor(HueTimesSix)))), V_Sat);
        }
        else if (HueTimesSix < 2f)
        {
            RGB = new Vector3(HSV.z * (1f - HSV.y * (HueTimesSix - Mathf.Floor(HueTimesSix))), HSV.z, V_Sat);
        }
        else if (HueTimesSix < 3f)
        {
            RGB = new Vector3(V_Sat, HSV.z, HSV.z * (1f - HSV.y * (1f - (HueTimesSix - Mathf.Floor(HueTimesSix)))));
        }
        else if (HueTimesSix < 4f)
        {
            RGB = new Vector3(V_Sat, HSV.z * (1f - HSV.y * (HueTimesSix - Mathf.Floor(HueTimesSix))), HSV.z);
        }
        else if (HueTimesSix < 5f)
        {
            RGB = new Vector3(HSV.z * (1f - HSV.y * (1f - (HueTimesSix - Mathf.Floor(HueTimesSix)))), V_Sat, HSV.z);
        }
        else
        {
            RGB = new Vector3(HSV.z, V_Sat, HSV.z * (1f - HSV.y * (HueTimesSix - Mathf.Floor(HueTimesSix))));
        }
        return new Color(RGB.x, RGB.y, RGB.z);
    }
}

[Serializable]
public class GE_CarRecolors
{
    /// <summary>
    /// Defaults to Color.clear until set in the inspector.
    /// </summary>
    public Color refColor = Color.clear;
    [Range(0f, 1f)]
    public float tolerance = 0.01f;
    public float bwTolerance = 0.01f;

    public Color refColor2 = Color.clear;
    [Range(0f, 1f)]
    public float tolerance2 = 0.01f;
    public float bwTolerance2 = 0.01f;

    public List<GE_CarColorSwatch> recolors;

    public int recolorsCount { get { return recolors.Count; } }

    /// <summary>
    /// Returns black for any index outside the list instead of throwing.
    /// </summary>
    public Color GetSwatchColor1(int index)
    {
        if (index < 0 || index >= recolorsCount)
        {
            return Color.black;
        }
        return recolors[index].GetSwatchColor1();
    }

    public Color GetSwatchColor2(int index)
    {
        if (index < 0 || index >= recolorsCount)
        {
            return Color.black;
        }
        return recolors[index].GetSwatchColor2();
    }

    /// <summary>
    /// Out-of-range indexes return without touching the material, so it keeps whatever swatch it
    /// had.
    /// </summary>
    public void SetPropertiesToMaterial(int index, Material m)
    {
        if (index < 0 || index >= recolorsCount)
        {
            return;
        }
        SetPropertiesToMaterial(recolors[index], m);
    }

    /// <summary>
    /// The property names must match the car shader's; SetColor and SetFloat write values
    /// regardless of whether the shader has those names.
    /// </summary>
    private void SetPropertiesToMaterial(GE_CarColorSwatch recolor, Material m)
    {
        if (m == null)
        {
            Debug.LogError("Car material is null. Cannot recolor");
            return;
        }
        // All twelve properties are written on each call, so the material reflects only the most
        // recent swatch.
        m.SetColor("_Sample", refColor);
        m.SetFloat("_Tolerance", tolerance);
        m.SetFloat("_BWTolerance", bwTolerance);

        // The raw offsets go to the shader, not the 1-plus values used for the preview colors.
        m.SetFloat("_Hue", recolor.hue);
        m.SetFloat("_Sat", recolor.saturation);
        m.SetFloat("_Val", recolor.valencey);

        m.SetColor("_Sample2", refColor2);
        m.SetFloat("_Tolerance2", tolerance2);
        m.SetFloat("_BWTolerance2", bwTolerance2);

        m.SetFloat("_Hue2", recolor.hue2);
        m.SetFloat("_Sat2", recolor.saturation2);
        m.SetFloat("_Val2", recolor.valencey2);
    }
}
