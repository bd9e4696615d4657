/*
 * Runs a stage carousel: on each fixed step only the stage button centered by the grid is enabled
 * and scaled to 1.5. Clicking a button loads a scene when its object name is handled.
 */
using UnityEngine;
using System.Collections.Generic;
namespace UserInterfaces
{
    public class StageSelectionManager : MonoBehaviour
    {
        [SerializeField]
        UIButton[] _stages;
        UICenterOnChild _draggableGrid;
        static Dictionary<string, int> stageLookup;

        // Use this for initialization
        void Awake()
        {
            // Requires a GameObject named UI Grid that carries UICenterOnChild.
            _draggableGrid = GameObject.Find("UI Grid").GetComponent<UICenterOnChild>();
            foreach(UIButton element in _stages)
            {
                EventDelegate.Add(element.onClick, buttonAction);
            }
            _draggableGrid.enabled = true;
        }

        void FixedUpdate()
        {
            focus();
        }

        //select button delegation
        void buttonAction()
        {
            // Dispatches on the clicked object's name; only Desert loads a scene, and any other
            // name is just logged.
            switch(UIButton.current.gameObject.name)
            {
                case "Desert":
                    Application.LoadLevel("Desert");
                    break;
                default:
                    Debug.Log(UIButton.current.gameObject.name);
                    break;
            }
        }

        void focus()
        {
            for(int i = 0; i < _stages.Length; i++)
            {
                // With nothing centered, every button is disabled and kept at normal scale.
                if( _draggableGrid.centeredObject == _stages[i].gameObject)
                {
                    _stages[i].isEnabled = true;
                    _stages[i].gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1);
                }
                else
                {
                    _stages[i].isEnabled = false;
                    _stages[i].gameObject.transform.localScale = new Vector3(1f, 1f, 1);

                }
            }
        }
    }
}
