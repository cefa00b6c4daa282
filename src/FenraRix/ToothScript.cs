/*
 * Represents one tooth: at start it gathers its surface components and parent row, exposes its
 * color through its renderer's material, and relays surface triggers up to the row after stamping
 * itself into the update.
 */
namespace FenraRix
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class ToothScript : MonoBehaviour
    {

        public enum ToothRow
        {
            Top, Bottom
        }

        public ToothRow Row;

        public String Identifier;

        public List<ToothSurfaceScript> ToothSurfaceList;

        public TeethRowScript TeethRow;

        /// <summary>
        /// Reads as white when no Renderer is assigned, and setting it then does nothing.
        /// Renderer.material gives this renderer its own material instance, so a color change stays
        /// on this tooth.
        /// </summary>
        public Color ToothColor
        {
            get
            {
                Color result = Color.white;

                if (Renderer != null)
                {
                    result = Renderer.material.color;
                }

                return result;
            }

            set
            {
                if (Renderer != null)
                {
                    Renderer.material.color = value;
                }
            }
        }

        public Renderer Renderer;

        // Use this for initialization
        void Start()
        {
            TeethRow = GetComponentInParent<TeethRowScript>();

            ToothSurfaceList = new List<ToothSurfaceScript>();

            ToothSurfaceScript[] surfaces = GetComponentsInChildren<ToothSurfaceScript>();

            if (surfaces != null)
            {
                foreach (ToothSurfaceScript surface in surfaces)
                {
                    ToothSurfaceList.Add(surface);
                }
            }

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Surfaces send updates with Tooth left null; this fills it in before the row reads its
        /// identifier, and drops the update when no parent row was found.
        /// </summary>
        public void OnSurfaceTrigger(ToothUpdateScript toothUpdate)
        {
            // Augment the surface trigger with tooth information

            if (TeethRow != null && toothUpdate != null)
            {
                // Map current tooth to this
                toothUpdate.Tooth = this;

                // Bubble up in the hierarchy
                TeethRow.OnToothTrigger(toothUpdate);
            }
        }

    }

}
