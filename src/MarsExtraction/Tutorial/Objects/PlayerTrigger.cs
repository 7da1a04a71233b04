using UnityEngine;

namespace MarsExtraction.Tutorial.Objects
{
    public class PlayerTrigger: MonoBehaviour
    {
        /// <summary>
        /// Parsed from the object name on Awake, unless whoever adds the component assigns it after.
        /// </summary>
        public int id;

        public System.Action<int> TriggerCallback;

        void Awake()
        {
            // try to figureout which object is, from suffix
            string[] splits = name.Split('_');
            int num = 0;
            // Takes the part after the last underscore, so "Ring_3" gives 3; without a numeric
            // suffix id is left unchanged.
            if (splits.Length > 0 && int.TryParse(splits[splits.Length-1], out num))
            {
                this.id = num;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            // Only the tagged player fires the callback, and only if someone subscribed.
            if (other.tag == "Player" && TriggerCallback != null)
            {
                TriggerCallback(id);
            }
        }
    }
    
}
