using UnityEngine;

namespace AYUI
{
    /// <summary>
    /// A row of an AY_GridView.
    /// </summary>
    public class AY_GridItemView : MonoBehaviour
    {
        public void CommitData(AY_GridView.GridItem item)
        {
            OnCommitData(item);
        }

        protected virtual void OnCommitData(AY_GridView.GridItem item)
        {
        }

        public virtual void InitForEnterAnim()
        {
        }

        public virtual void PlayEnterAnim()
        {
        }

        public virtual void PlayExitAnim()
        {
        }
    }
}
