/*
 * Plays the lightning sound at the item's position, applies the effect locally through
 * ItemEffectHandler, then asks every other client by RPC to do the same.
 */
using UnityEngine;

namespace Items
{
    public class Lightning : Item
    {
        public override void itemEffect(TiltControls activatingPlayer)
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3("Lightning", transform.position);
            ItemEffectHandler.Instance.allPlayerItemEffect(activatingPlayer);
            Client.Instance.photonView.RPC("LightningOthers", PhotonTargets.Others);
        }
    }
}
