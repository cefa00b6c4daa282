using UnityEngine;
using FenraRix;

public class TopOutInVisibility : MonoBehaviour
{
    public Visibility[] thePlacements;
    ToothSurfaceScript activeSurface;
    void OnEnable()
    {
        EventController.OnNewMonsterPlacement += OnNewMonsterPlacement;
    }

    void OnDisable()
    {
        EventController.OnNewMonsterPlacement -= OnNewMonsterPlacement;
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Only a change of surface is handled, so repeated placements on the same surface leave the
    /// visible placement as it is.
    /// </summary>
    void OnNewMonsterPlacement(ToothSurfaceScript newSurface)
    {
        if (newSurface != activeSurface)
        {
            // Hides every placement before showing the one that matches, so only one stays
            // visible.
            AllInvisible();
            thePlacements[FindPlacement(newSurface)].MakeVisible();
            activeSurface = newSurface;
        }
    }

    void AllInvisible()
    {
        foreach(Visibility thePlacement in thePlacements)
        {
            thePlacement.MakeInvisible();
        }
    }

    /// <summary>
    /// Maps a surface to a placement index: Biting is 1, Inside is 2, anything else is 0.
    /// thePlacements needs at least three entries.
    /// </summary>
    int FindPlacement(ToothSurfaceScript newSurface)
    {
        Debug.Log(newSurface.Identifier + "  " + ToothSurfaceScript.Position.Biting);
        if (newSurface.Identifier == ToothSurfaceScript.Position.Biting)
            return (1);

        if (newSurface.Identifier == ToothSurfaceScript.Position.Inside)
            return (2);

        return (0);
    }
}
