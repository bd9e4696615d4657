/*
 * Drives acceleration from a held NGUI button: pressing starts accelerating and shows the down
 * sprite, and releasing sends zero acceleration and shows the up sprite. A release under 0.1
 * seconds after the press also counts as a tap and sends a bail correction.
 */
using UnityEngine;
namespace GamePlayUI
{
    public class TurboButton : MonoBehaviour
    {
        private bool _pressed;
        private UISlider _turboMeter;
        private UISprite _sprite;
        private float tapTimer;
        // Use this for initialization
        void Awake()
        {
            init();
        }

        void init()
        {
            _turboMeter = GameObject.Find("Turbo Meter").GetComponent<UISlider>();
            // Expects the sprite on the first child.
            _sprite = transform.GetChild(0).GetComponent<UISprite>();
        }

        void Update()
        {
            // Counts scaled time, so while timeScale is 0 the timer stays put and a press held
            // across a pause can still count as a tap.
            if (_pressed)
                tapTimer += Time.deltaTime;
        }

        void OnPress(bool pressed)
        {
            if (pressed)
            {
                _pressed = true;
                tapTimer = 0f;
                _sprite.spriteName = "Turbo Down";
                TiltControls.MainPlayer.processInput(TiltControls.ACCELERATE);
            }
            else
            {
                _pressed = false;
                _sprite.spriteName = "Turbo Up";
                TiltControls.MainPlayer.processInput(TiltControls.ACCELERATE, 0f);

				if(tapTimer < 0.1f)
				{
					TiltControls.MainPlayer.processInput(TiltControls.BAILCORRECTION);
				}
            }
        }
    }
}
