/*
 * Lays out a row's child teeth along a half-ellipse when the row starts, relabels them on request,
 * and passes tooth triggers up to the teeth base. Start caches the tagged pivot's
 * FollowTranslationScript and the parent TeethBaseScript, then sets each tooth's yaw and position.
 * ToothScript.OnSurfaceTrigger calls OnToothTrigger once the update names its tooth, and the
 * update is logged and forwarded.
 */
namespace FenraRix
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class TeethRowScript : MonoBehaviour
    {

        public List<ToothScript> TeethList;

        public FollowTranslationScript FollowTranslation;

        public TeethBaseScript TeethBase;

        // Use this for initialization
        void Start()
        {
            GameObject pivot = GameObject.FindGameObjectWithTag("PelvirioMainPivot");

            if (pivot != null)
            {
                FollowTranslation = pivot.GetComponent<FollowTranslationScript>();
            }

            // The Teeth base will be needed for bubbling up the tooth trigger action towards the FenraRix gateway
            TeethBase = GetComponentInParent<TeethBaseScript>();

            TeethList = new List<ToothScript>();

            ToothScript[] teeth = GetComponentsInChildren<ToothScript>();

            if (teeth != null)
            {
                float startAngle = 85f;

                // The 180 degrees are shared evenly; with 10 teeth each step is 18, so yaws run
                // 85, 67 and so on down to -77. With no teeth the loop body never runs.
                float angleOffset = (180f / teeth.Length);

                foreach (ToothScript tooth in teeth)
                {
                    TeethList.Add(tooth);

                    Quaternion localRotation = tooth.transform.localRotation;

                    Vector3 euler = localRotation.eulerAngles;

                    localRotation.eulerAngles = new Vector3(euler.x, startAngle, localRotation.eulerAngles.z);

                    tooth.transform.localRotation = localRotation;

                    // Angle from the x axis: the first tooth (yaw 85) gets 5 degrees and lands
                    // near x=9.96, z=0.70 on an ellipse reaching 10 along x and 8 along z.
                    float angle = (90f - startAngle) * Mathf.Deg2Rad;

                    startAngle -= angleOffset;
                
                    Vector3 position = new Vector3(10f * Mathf.Cos(angle), 0, 8f * Mathf.Sin(angle));

                    tooth.transform.localPosition = new Vector3(position.x, 0, position.z);
                }
            }
        }

        public void SetTeethOrder(GrushAPIScript.TeethOrder order)
        {
            bool ltr = order == GrushAPIScript.TeethOrder.LeftToRight;

            char letter = ltr ? 'A' : 'J';

            // A first identifier at 'K' or later marks the K–T row, whose labels run the other
            // way, so LeftToRight there gives T, S, R and so on. The list and its first identifier
            // must not be empty.
            if (TeethList[0].Identifier[0] >= 'K')
            {
                ltr = !ltr;
                letter = ltr ? 'K' : 'T';
            }

            for (int i = 0; i < TeethList.Count; i++)
            {
                TeethList[i].Identifier = String.Format("{0}", letter);

                if (ltr)
                {
                    letter++;
                }
                else
                {
                    letter--;
                }
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnToothTrigger(ToothUpdateScript toothUpdate)
        {
            // You can redirect this call to the FenraRix gateway, in order to get the FenraRix handle the tooth update action
            if (TeethBase != null && toothUpdate != null)
            {
                // Reads toothUpdate.Tooth, so the update must already name its tooth, as
                // ToothScript.OnSurfaceTrigger ensures.
                global::BluetoothLEHardwareInterface.Log(String.Format("ID: {0}", toothUpdate.Tooth.Identifier));
                TeethBase.OnToothTrigger(toothUpdate);
            }
        }


    }

}
