/*
 * Base item that holds the sprite names for its button's normal and pressed states. Subclasses
 * override itemEffect to act on the activating player; the base version only logs.
 */
using UnityEngine;

namespace Items
{
    public class Item : MonoBehaviour
    {
        [SerializeField]
        protected string _buttonSpriteName;
        [SerializeField]
        protected string _buttonSpriteDown;
        public string _ButtonSpriteName
        {
            get { return _buttonSpriteName; }
        }
        public string _ButtonSpriteDown
        {
            get { return _buttonSpriteDown; }
        }
        public virtual void itemEffect(TiltControls activatingPlayer)
        {
            Debug.Log("This is the item effect, meant to be overriden");
        }
    }
}
