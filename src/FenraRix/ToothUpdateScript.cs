/*
 * Carries one touch event from a surface up through tooth, row and base: when it happened, whether
 * it was an entry or an exit, and which tooth and surface.
 */
namespace FenraRix
{

    using System;
    using UnityEngine;

    public class ToothUpdateScript
    {

        public enum UpdateType
        {
            Enter, Exit
        }

        public DateTime TimeStamp { get; set; }

        public UpdateType Type { get; set; }

        public ToothScript Tooth { get; set; }

        public ToothSurfaceScript ToothSurface { get; set; }

        public float PelvirioAngle
        {

            // Read when accessed, not at TimeStamp, and 0 when no API instance exists.
            get
            {

                float result = 0.0f;

                if (GrushAPIScript.Instance != null)
                {
                    result = GrushAPIScript.Instance.LiveGrush.GrushGumAngle;
                }

                return result;
            }
        }

        public String ToString()
        {
            // Gives, for example, "C-Biting-Enter"; both Tooth and ToothSurface must be set.
            return Tooth.Identifier + "-" + ToothSurface.Identifier + "-" + Type;
        }
    }
}
