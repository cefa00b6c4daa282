/*
 * Marks one face of a tooth and turns a toothbrush entering or leaving its trigger collider into
 * an update event sent to the parent tooth, recording the local time of each.
 */
namespace FenraRix
{
    using System;
    using UnityEngine;

    public class ToothSurfaceScript : MonoBehaviour
    {

        public enum Position
        {
            Outside = 0,
            Inside = 1,
            Biting = 2
        }

        public Position Identifier;

        public ToothScript Tooth;

        /// <summary>
        /// Hold only the latest entry and exit; each new event overwrites them.
        /// </summary>
        public DateTime EnterTime;

        public DateTime ExitTime;

        // Use this for initialization
        void Start()
        {
            Tooth = GetComponentInParent<ToothScript>();
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Only colliders tagged ToothBrush count, and nothing is sent before Start has found a
        /// parent tooth.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {

            if (other.CompareTag("ToothBrush") && this.Tooth != null)
            {
                this.EnterTime = DateTime.Now;

                // Tooth stays null here; ToothScript.OnSurfaceTrigger fills it in.
                this.Tooth.OnSurfaceTrigger(new ToothUpdateScript
                {
                    TimeStamp = this.EnterTime, Type = ToothUpdateScript.UpdateType.Enter, Tooth = null, ToothSurface = this
                });
            }
        }

        void OnTriggerExit(Collider other)
        {

            if (other.CompareTag("ToothBrush") && this.Tooth != null)
            {
                this.ExitTime = DateTime.Now;

                this.Tooth.OnSurfaceTrigger(new ToothUpdateScript
                {
                    TimeStamp = this.ExitTime,
                    Type = ToothUpdateScript.UpdateType.Exit,
                    Tooth = null,
                    ToothSurface = this
                });
            }
        }



    }

}
