/*
 * Tints tooth materials and switches every child renderer between translucent and opaque in
 * response to monster placements and brush tooth updates. A surface that is neither Biting nor
 * Inside (placement 0) makes all teeth transparent, at alpha 0.65. The shared flags monsterBehind
 * and brushBehind make teeth return to solid only when neither the monster nor the brush is at
 * such a surface. The monster's tooth gets +0.4 red, and teeth the brush enters or leaves get
 * their blue shifted by 0.2. Start caches teethMeshes for AllTransparent and AllSolid.
 */
using UnityEngine;
using FenraRix;

public class TransparentTeeth : MonoBehaviour
{
    bool monsterBehind = false;
    bool brushBehind = false;
    Renderer[] teethMeshes;
    Renderer monsterTooth;
    float redAdjust = 0.4f;
    float blueAdjust = 0.2f;
    float transparentFactor = 0.65f;
    void OnEnable()
    {
        EventController.OnNewMonsterPlacement += OnNewMonsterPlacement;
        GrushAPIScript.OnToothUpdate += OnToothUpdate;
    }

    void OnDisable()
    {
        EventController.OnNewMonsterPlacement -= OnNewMonsterPlacement;
        GrushAPIScript.OnToothUpdate -= OnToothUpdate;
    }
    // Start is called before the first frame update
    void Start()
    {
        teethMeshes = GetComponentsInChildren<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnNewMonsterPlacement (ToothSurfaceScript newSurface)
    {
        // Removes the red tint from the previous monster tooth before tinting the new one, so only
        // one tooth carries the +0.4. On the first placement there is nothing to undo.
        if (monsterTooth != null)
        {
            var tempColor = monsterTooth.material.color;
            tempColor.r -= redAdjust;
            monsterTooth.material.color = tempColor;
        }
        monsterTooth = newSurface.Tooth.GetComponentInChildren<Renderer>();
        var tempColor2 = monsterTooth.material.color;
        tempColor2.r += redAdjust;
        monsterTooth.material.color = tempColor2;

        if (FindPlacement(newSurface) == 0)
        {
            AllTransparent();
            monsterBehind = true;
        }
        else
        {
            if (!brushBehind)
                AllSolid();
            monsterBehind = false;
        }
    }

    void OnToothUpdate (ToothUpdateScript toothUpdate)
    {
        MarkTooth(toothUpdate);
        // Only an Enter on a placement-0 surface sets brushBehind. An Exit, or an Enter elsewhere,
        // clears it and restores opacity unless the monster is still behind.
        if (toothUpdate.Type == ToothUpdateScript.UpdateType.Enter && FindPlacement(toothUpdate.ToothSurface) == 0)
        {
            AllTransparent();
            brushBehind = true;
        }
        else
        {
            if (!monsterBehind)
                AllSolid();
            brushBehind = false;
        }
    }

    void MarkTooth (ToothUpdateScript toothUpdate)
    {
        // Exit lowers blue by 0.2 and every other type raises it, so an Enter followed by an Exit
        // leaves the tooth at its earlier blue.
        if (toothUpdate.Type == ToothUpdateScript.UpdateType.Exit)
        {
            var tempColor = toothUpdate.Tooth.GetComponentInChildren<Renderer>().material.color;
            tempColor.b -= blueAdjust;
            toothUpdate.Tooth.GetComponentInChildren<Renderer>().material.color = tempColor;
        }
        else
        {
            var tempColor = toothUpdate.Tooth.GetComponentInChildren<Renderer>().material.color;
            tempColor.b += blueAdjust;
            toothUpdate.Tooth.GetComponentInChildren<Renderer>().material.color = tempColor;
        }
    }

    void AllTransparent ()
    {
        // Only the first renderer's alpha is checked, taken as a sign that the whole set already
        // holds this value.
        if (teethMeshes[0].material.color.a == transparentFactor)
            return;
        foreach (Renderer thisTooth in teethMeshes)
        {
            var tempColor = thisTooth.material.color;
            tempColor.a = transparentFactor;
            thisTooth.material.color = tempColor;
        }
    }

    void AllSolid ()
    {
        if (teethMeshes[0].material.color.a == 1)
            return;

        foreach (Renderer thisTooth in teethMeshes)
        {
            var tempColor = thisTooth.material.color;
            tempColor.a = 1;
            thisTooth.material.color = tempColor;
        }
    }

    /// <summary>
    /// Biting maps to 1, Inside to 2 and anything else to 0; the callers here only test for 0.
    /// </summary>
    int FindPlacement(ToothSurfaceScript newSurface)
    {
        if (newSurface.Identifier == ToothSurfaceScript.Position.Biting)
            return (1);

        if (newSurface.Identifier == ToothSurfaceScript.Position.Inside)
            return (2);

        return (0);
    }
}
