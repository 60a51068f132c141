using UnityEngine;

namespace UIFrame
{
    /// <summary>
    /// A window that the UIManager opens and closes.
    /// </summary>
    public abstract class BaseUI : MonoBehaviour
    {
        public GameObject bgMask;

        public virtual void Init()
        {
            NGUITools.SetActive(gameObject, true);
        }

        public virtual void Hide()
        {
            NGUITools.SetActive(gameObject, false);
        }

        public virtual void Freeze()
        {
        }
    }
}
