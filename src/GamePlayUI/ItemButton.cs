using UnityEngine;

namespace GamePlayUI
{
    public class ItemButton : MonoBehaviour
    {
		public string ButtonDownName { get { return _buttonDownName; } set { _buttonDownName = value; } }
        private string _buttonDownName;
		private float startPos;
		private bool pressedOnButton;
        [SerializeField]
		private UILabel itemLabel;

        #region Singleton
        static ItemButton instance;
        /// <summary>
        /// If nothing is cached, the first ItemButton found in the scene is used.
        /// </summary>
        public static ItemButton Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<ItemButton>();
                }
                return instance;
            }   
        }
        #endregion
        void Awake()
        {
            UIButton ib = GetComponent<UIButton>();
            (transform.GetChild(0).GetComponent<UISprite>()).spriteName = "none";
            EventDelegate.Add(ib.onClick, buttonAction);
        }

        public void buttonAction()
        {
            Debug.Log("button press");

            // An item is used only while BailState is NOBAIL and the race has started.
            if (TiltControls.MainPlayer.BailState == TiltControls.NOBAIL && TiltControls.MainPlayer.Started)
            {
                //send input to the controller.
                transform.GetChild(0).GetComponent<UISprite>().spriteName = _buttonDownName;
                // Hides the icon and clears the name, so Update shows an empty label after use.
                transform.GetChild(0).GetComponent<UISprite>().enabled = false;
				ButtonDownName = string.Empty;
                TiltControls.MainPlayer.processInput(TiltControls.ITEM);
            }
        }

		void Update(){
			// The label is rewritten from ButtonDownName every frame.
			itemLabel.text = ButtonDownName;
		}

		// NGUI sends the press to this button; that tap uses the item through onClick alone.
		void OnPress(bool isPressed)
		{
			if (isPressed) pressedOnButton = true;
		}

		/// <summary>
		/// Reads the mouse anywhere on screen, each frame; a tap that began on this button is left to onClick.
		/// </summary>
		void LateUpdate ()
		{
			if (Input.GetMouseButtonDown(0))
			{
				this.startPos = Input.mousePosition.x;
			}
			if (Input.GetMouseButtonUp(0))
			{
				var dx = Mathf.Abs(this.startPos - Input.mousePosition.x);
				// A release within 10 pixels horizontally of the press counts as a tap. For
				// example, a press at x=200 and a release at x=208 gives 8 and uses the item.
				if (dx < 10f && !pressedOnButton)
				{
					buttonAction();
				}
				pressedOnButton = false;
			}
		}
    }
}
