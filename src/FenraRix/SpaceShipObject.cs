using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenraRix
{
    /*
     * This class will create the functionality to eat through brushed tooth surfaces
     */
    public class SpaceShipObject : MonoBehaviour
    {

        /*
         * This class contains an SurfaceList that will store all the teeth and surfaces to eat
         */
        public List<ToothSurfaceScript> SurfaceList;

        /* Current position in the list of teeth remaining to eat */
        private int currentSurface;

        public TeethBaseScript teethBase;

        public global::GameExampleScript theGameScreen;

        /* The most important Controller for storing records of the user*/
        public global::EventController eventController;

        private TimeSpan goalTime;
        private TimeSpan passedTime;
        private DateTime compareTime;
        private bool currentActive;
        private double timeGoal = 3d;

        /**
         * Function that will signup the callback on a tooth update
         */
        void OnEnable()
        {
            GrushAPIScript.OnToothUpdate += OnToothUpdate;
        }

        /*
         * get rid of delegator
         */
        void OnDisable()
        {
            GrushAPIScript.OnToothUpdate -= OnToothUpdate;
        }

        void Start()
        {
            InitializeSurfaceList();
            WritePosition();

            goalTime = new DateTime(((long)timeGoal) * TimeSpan.TicksPerSecond) - default(DateTime);
            compareTime = DateTime.Now;
            passedTime = new TimeSpan(0);
        }
        /* Function that will fill the list with all existing tooth surfaces in the teeth base */
        private void InitializeSurfaceList()
        {
            SurfaceList = new List<ToothSurfaceScript>();

            ToothSurfaceScript[] temp = teethBase.GetComponentsInChildren<ToothSurfaceScript>();

            if (temp != null)
            {
                foreach (ToothSurfaceScript te in temp)
                {
                    SurfaceList.Add(te);
                }

                /* Give the surfaces a random order */
                ShuffleSurface(SurfaceList);

                /* The initial position and initial first monster */
                this.transform.position = SurfaceList[currentSurface].transform.position;
                eventController.NewMonsterPlacement(SurfaceList[currentSurface]);
            }
        }

        private void ShuffleSurface(List<ToothSurfaceScript> tmpSurfaceList)
        {

            for (int n = tmpSurfaceList.Count - 1; n > 0; --n)
            {
                int k = UnityEngine.Random.Range(0, n + 1);

                // This could be optimized. But for the purpose it is fine
                var value = tmpSurfaceList[n];

                tmpSurfaceList[n] = tmpSurfaceList[k];
                tmpSurfaceList[k] = value;
            }
        }

        void Update()
        {

            if (Input.GetKeyDown("space"))
            {
                Debug.Log("space key was pressed");
                UpdateCurrentPosition();
            }

            if (currentActive == true)
            {
                ActiveTimer();
            }

        }
        /* Function to dynamically update the position of the monster*/
        private void ActiveTimer()
        {


            DateTime currentTime = DateTime.Now;
            passedTime += currentTime - compareTime;
            compareTime = currentTime;



            if (goalTime <= passedTime)
            {
                passedTime = new TimeSpan(0);
                UpdateCurrentPosition();
                currentActive = false;
            }


            UpdateHealth();
            Debug.Log(passedTime.TotalSeconds);

            eventController.MonsterHit();
        }

        public void UpdateHealth()
        {

            float newValue = (5 - (float)passedTime.TotalSeconds) * 20.0f;
            Debug.Log("newValue: " + newValue);


        }

        /*
         * The most important function in this class
         */

        public void OnToothUpdate(ToothUpdateScript toothUpdate)
        {
            if (checkIfSameToothPlacement(toothUpdate))
            {
                /* Check for State and start or stop the timer */
                ActivateTimeCounting(toothUpdate);
                WriteAttack();
            }
            else
            {
                currentActive = false;
                WritePosition();
            }

        }

        /* Update Timer activation based on state. Trigger for time 
         * counting and position updating functions
         * Base on Enter, Update and Exit of the tooth surface
         */
        private void ActivateTimeCounting(ToothUpdateScript toothUpdate)
        {
            if (toothUpdate.Type == ToothUpdateScript.UpdateType.Enter)
            {
                currentActive = true;
                compareTime = toothUpdate.ToothSurface.EnterTime;
            }
            else
            {
                currentActive = false;
            }
        }

        /* If finished eating, go to next tooth surface*/
        private void UpdateCurrentPosition()
        {

            if (currentSurface == SurfaceList.Count - 1)
            {
                Debug.Log("winner!");

            }

            if (currentSurface < SurfaceList.Count - 1)
            {
                currentSurface++;
                this.transform.position = SurfaceList[currentSurface].transform.position;
                WritePosition();
                /* Move the current monster to new surface */
                eventController.NewMonsterPlacement(SurfaceList[currentSurface]);
            }

        }




        /* Take position of x, y of current tooth state */
        private string[] splitToothUpdate(ToothUpdateScript toothUpdate)
        {
            string strtooth = toothUpdate.ToString();
            char delimeter = '-';
            return strtooth.Split(delimeter);
        }

        /* Check if current tooth surface is the targeted one */
        private bool checkIfSameToothPlacement(ToothUpdateScript toothUpdate)
        {
            if (toothUpdate.ToothSurface == SurfaceList[currentSurface])
            {
                return true;
            }
            return false;
        }

        /* Functions to unity view set the correct animations */
        private void WritePosition()
        {
        }
        private void WriteAttack()
        {
        }
    }


}
