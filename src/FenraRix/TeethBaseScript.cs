namespace FenraRix
{
    using System.Collections.Generic;
    using UnityEngine;

    public class TeethBaseScript : MonoBehaviour
    {

        public GrushAPIScript GrushAPI;

        public List<TeethRowScript> RowList;

        // Use this for initialization
        void Start()
        {
            RowList = new List<TeethRowScript>();

            // Rows are gathered once at start, so rows added later never get SetTeethOrder.
            TeethRowScript[] teethRows = GetComponentsInChildren<TeethRowScript>();

            if (teethRows != null)
            {
                foreach (TeethRowScript row in teethRows)
                {
                    RowList.Add(row);
                }
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Last step of the bubbling chain surface to tooth to row to base; events are dropped
        /// silently if no API is assigned.
        /// </summary>
        public void OnToothTrigger(ToothUpdateScript toothUpdate)
        {
            // You can redirect this call to the FenraRix gateway, in order to get the FenraRix handle the tooth update action
            if (GrushAPI != null && toothUpdate != null)
            {
                GrushAPI.TriggerToothUpdate(toothUpdate);
            }
        }

        /// <summary>
        /// Each row decides its own direction from its first identifier, so one order is enough for
        /// both rows.
        /// </summary>
        public void SetTeethOrder(GrushAPIScript.TeethOrder order)
        {
            foreach (TeethRowScript row in RowList)
            {
                row.SetTeethOrder(order);
            }
        }

    }

}
