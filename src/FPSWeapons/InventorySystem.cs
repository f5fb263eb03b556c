/*
 * Holds the inventory slots and registers itself on GameController. Start loads each slot's
 * purchase flag and shows purchased slots. AddPickUpItem adds picked-up amounts to matching slots.
 * PlayAnimation moves and scales an animated object between two transforms, in one direction or
 * the other, through a coroutine that restarts itself each frame until the lerp reaches 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FPSWeapons
{
    public class InventorySystem : MonoBehaviour
    {
        [System.Serializable]
        public class InventoryAnimation
        {
            public GameObject Obj;
            public Transform startPos;
            public Transform endPos;
            [Range(1, 10)]
            public float Speed = 5;
        }

        public List<InventoryItem> items;
        public InventoryAnimation ivAnimation;
        float lerpTime;
        bool isActive;
        Vector3 startPos;
        Vector3 endPos;
        Vector3 startScale;
        Vector3 endScale;
        /// <summary>
        /// This runs in Awake so the inventory reference exists before other components' Start or
        /// pickups use it. GameController.Instance must already exist at this point.
        /// </summary>
        private void Awake()
        {
            GameController.Instance.inventory = this;
        }
        void Start()
        {
            foreach (InventoryItem item in items)
            {
                if (item != null)
                {
                    item.SetDetail();
                    if (item.IsPurchased())
                    {
                        item.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Every matching slot gets the amount, duplicates included. The label is refreshed and the
        /// slot shown only if it was inactive; an active slot's label is not updated here.
        /// </summary>
        public void AddPickUpItem(InventoryType _type,float ammount)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != null && items[i].itemDetail.type.Equals(_type))
                {
                    items[i].itemDetail.isPicked = true;
                    items[i].itemDetail.ammount = items[i].itemDetail.ammount + ammount;
                    if (!items[i].gameObject.activeInHierarchy)
                    {
                        items[i].UpdateAmmount();
                        items[i].gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// The direction depends on whether this inventory object is active. If active, the object
        /// shrinks from its current scale to zero, moving from endPos to startPos, and is hidden at
        /// the end. If inactive, it grows from zero to one toward endPos and stays shown.
        /// </summary>
        public void PlayAnimation()
        {
            if (gameObject.activeInHierarchy)
            {

                startPos = ivAnimation.endPos.position;
                endPos = ivAnimation.startPos.position;
                startScale = ivAnimation.Obj.transform.localScale;
                endScale = Vector3.zero;
                isActive = false;
            }
            else
            {
                isActive = true;
                startPos = ivAnimation.startPos.position;
                endPos = ivAnimation.endPos.position;
                endScale = Vector3.one;
                startScale = Vector3.zero;
            }
            // lerpTime is reset so a call made mid-animation starts again from the beginning.
            lerpTime = 0;
            ivAnimation.Obj.SetActive(true);
            StopCoroutine("AnimationLoop");
            StartCoroutine("AnimationLoop");
        }
        IEnumerator AnimationLoop()
        {
            // With Speed 5, the animation finishes in 0.2 seconds. Lerp clamps at 1, so the
            // position lands on endPos and the loop ends.
            lerpTime = lerpTime + (Time.deltaTime * ivAnimation.Speed);
            ivAnimation.Obj.transform.position = Vector3.Lerp(startPos, endPos, lerpTime);
            ivAnimation.Obj.transform.localScale = Vector3.Lerp(startScale, endScale, lerpTime);
            yield return null;
            if (lerpTime < 1)
            {
                StopCoroutine("AnimationLoop");
                StartCoroutine("AnimationLoop");
            }
            else
            {
                // isActive, chosen in PlayAnimation, decides whether the object stays visible at
                // the end.
                ivAnimation.Obj.SetActive(isActive);
                StopCoroutine(AnimationLoop());
            }
        }
    }
}
