/*
 * Fades a UI image in to fadeColor and back out again. Fade activates the image and restarts the
 * ScreenFade coroutine. The coroutine raises alpha from 0 to 1, waits fadeDelay seconds, then
 * lowers alpha back to 0. Instance finds the first ScreenFader in the scene and caches it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Generic
{
    public class ScreenFader : MonoBehaviour
    {
        static ScreenFader _instance;
        public static ScreenFader Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<ScreenFader>();
                }
                return _instance;
            }
        }

        Image fadeImage;
        [SerializeField] Color fadeColor;
        [Range(0, 3)]
        [SerializeField]
        float fadeDelay;
        [Range(10, 0)]
        [SerializeField]
        float fadeSpeed=1f;

        void Awake()
        {
            fadeImage = GetComponent<Image>();
        }

        public void Fade()
        {
            fadeImage.gameObject.SetActive(true);
            // Stopping by the same string name that StartCoroutine uses cancels a fade that is
            // still running, so calling Fade again starts over from transparent.
            StopCoroutine("ScreenFade");
            StartCoroutine("ScreenFade");
        }

        IEnumerator ScreenFade()
        {
            for (float i = 0; i <= 1; )
            {
                fadeImage.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, i);
                yield return null;
                // Each direction takes about fadeSpeed seconds: with fadeSpeed 2, i grows by half
                // the frame time on each frame.
                i += Time.deltaTime / fadeSpeed;
            }

            yield return new WaitForSeconds(fadeDelay);
            for (float i = 1f; i >= 0;)
            {
                fadeImage.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, i);
                yield return null;
                i -= Time.deltaTime / fadeSpeed;
            }
            StopCoroutine(ScreenFade());
        }
    }

}
