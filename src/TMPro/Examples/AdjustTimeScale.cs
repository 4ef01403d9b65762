/*
 * Changes Time.timeScale in 0.1 steps with the mouse wheel and keeps fixedDeltaTime scaled to
 * match, so physics steps shrink with game time. It shows the rounded value on the attached text,
 * and both values are reset on quit.
 */
using UnityEngine;
using TMPro;

namespace TMPro.Examples
{
    public class AdjustTimeScale : MonoBehaviour
    {
        private TextMeshProUGUI textMesh;

        void Start()
        {
            textMesh = GetComponent<TextMeshProUGUI>();
        }

        void Update()
        {
            if (Input.GetAxis("Mouse ScrollWheel") > 0)  // forward
            {
                // Increases only while below 1, so scrolling forward stops at about normal speed.
                if (Time.timeScale < 1f)
                    Time.timeScale += 0.1f;

                // 0.02 is Unity's default fixed step; at a scale of 0.5 the step becomes 0.01
                // seconds.
                Time.fixedDeltaTime = 0.02f * Time.timeScale;

                if (textMesh != null)
                    textMesh.text = "Time Scale : " + System.Math.Round(Time.timeScale, 2);
            }
            else if (Input.GetAxis("Mouse ScrollWheel") < 0) // backwards
            {
                // Decreases only from 0.2 or more, so the scale bottoms out around 0.1 and never
                // reaches zero.
                if (Time.timeScale >= 0.2f)
                    Time.timeScale -= 0.1f;

                Time.fixedDeltaTime = 0.02f * Time.timeScale;

                if (textMesh != null)
                    textMesh.text = "Time Scale : " + System.Math.Round(Time.timeScale, 2);
            }
        }

        private void OnApplicationQuit()
        {
            Time.timeScale = 1.0f;
            Time.fixedDeltaTime = 0.02f;
        }
    }
}
