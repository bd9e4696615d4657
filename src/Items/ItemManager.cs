/*
 * Singleton holding the item objects. ItemTypes values are cast to int and used as indexes into
 * ItemList, so the array order set in the inspector must match the enum order.
 */
using UnityEngine;

namespace Items
{
    public class ItemManager : MonoBehaviour
    {
        public static ItemManager Instance { get; private set; }
        public enum ItemTypes
        {
            Caltrop,
            Lightning,
            RCCar,
            Bomb,
            TrainingWheels
        }

        public Item[] ItemList;

        // Use this for initialization
        void Awake()
        {
            // A duplicate is destroyed, and Instance keeps pointing to the first manager.
            if (Instance != null && Instance != this)
                Destroy(gameObject);
            else
                Instance = this;
        }
    }
}
