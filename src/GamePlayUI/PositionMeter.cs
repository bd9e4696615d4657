/*
 * Maps each racer's z position onto a horizontal meter and ranks the racers every frame. Setup
 * derives a linear z-to-x map and seeds one record per indicator at startZ. updateIndicator then
 * moves an indicator and stores its z. Update sorts the records by z and raises onPlace with each
 * index's place. Setup must run before updateIndicator, since until then the slope is zero and no
 * records exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace GamePlayUI
{
    public class PositionMeter : MonoBehaviour {

        public PositionIndicator[] positionIndicators;
        float slope;
        float xIntercept;
        /// <summary>
        /// placement[i] is the place of indicator i, where 1 goes to the lowest z.
        /// </summary>
        public delegate void OnPlace(int[] placement);
        public event OnPlace onPlace;

        //on place data
        List<PlaceData> placements;
        public class PlaceData
        {
            public PlaceData(int Index, float zPosition)
            {
                this.Index = Index;
                this.zPosition = zPosition;
            }
            public int Index;
            public float zPosition;

        }
        public class PlaceComparer : IComparer<PlaceData>
        {
            public int Compare(PlaceData x, PlaceData y)
            {
                // Ascending by z, so the racer with the smallest z takes place 1.
                if (x.zPosition == y.zPosition) return 0;
                if (x.zPosition < y.zPosition) return -1;
                else
                    return 1;

            }
        }
        #region Singleton
        public static PositionMeter Instance { get; private set; }

        void Awake()
        {
            if (Instance != null)
            {
                // A second instance destroys its whole GameObject, leaving the first as Instance.
                Destroy(this.gameObject);
            }
            else
            {
                Instance = this;
                placements = new List<PlaceData>();
            }
        }
        #endregion
        public void Setup(float startZ, float endZ)
        {
            // Maps startZ to -475 and endZ to 475: for startZ 0 and endZ 100, slope is 9.5 and the
            // intercept -475, so z 50 gives x 0.
            slope = 950f / (endZ - startZ);
            xIntercept = -475.0f - slope * startZ;
            for (int i = 0; i < positionIndicators.Length; i++)
            {
                // Every racer starts tied at startZ.
                placements.Add(new PlaceData(i, startZ));
            }
        }

        void Update()
        {
            CalculatePlace();
        }


        public void updateIndicator(int indicatorIndex, float zPosition, bool isPlayer)
        {
            float x = slope * zPosition + xIntercept;
            positionIndicators[indicatorIndex].transform.localPosition = new Vector3(x, 0f, 0f);
            // The player's icon is fully opaque; the others use alpha 0.35.
            Color alpha = isPlayer ? new Color(1.0f, 1.0f, 1.0f, 1.0f) : new Color(1.0f, 1.0f, 1.0f, 0.35f);
            positionIndicators[indicatorIndex].icon.color = alpha;
            if (isPlayer)
            {
                // The label is only switched on here, never off.
                NGUITools.SetActive(positionIndicators[indicatorIndex].p1Label.gameObject, true);
            }
            // Searched by Index because CalculatePlace reorders the list each frame.
            for (int i = 0; i < placements.Count; i++)
            {
                if (placements[i].Index == indicatorIndex)
                {
                    placements[i].zPosition = zPosition;
                    break;
                }
            }
        }

        void FullRiderDataSetCollected()
        {
        }


        void CalculatePlace()
        {
            // Sized for four indicators; an entry with no record keeps its default place.
            int[] placement = new int[4] { 1, 2, 3, 4 };
            PlaceComparer comparer = new PlaceComparer();
            // Ties compare equal and List.Sort is unstable, so tied racers may swap places between
            // frames.
            placements.Sort(comparer);
            for (int i = 0; i < placements.Count; i++)
            {
                // Example: z values 30, 10, 20 for indices 0, 1, 2 sort to 1, 2, 0, giving places
                // 3, 1, 2, with index 3 keeping 4.
                placement[placements[i].Index] = i + 1;
            }
            // A new array is built on each call, so a listener may keep it.
            if (onPlace != null) onPlace(placement);
        }
    }
}
