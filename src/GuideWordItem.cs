/*
 * Holds a public OK button reference for a guide element.
 */
using UnityEngine.UI;
using UnityEngine;

namespace SydaTia.Game 
{
    public class GuideWordItem : MonoBehaviour
    {
        public Button buttonOk;

        public void OnShow ()
        {
            
        }
    }
}
