/*
 * Turns the mouse position into hover and click callbacks on scene objects. Each frame Update
 * raycasts from the camera through the cursor and tracks one hovered object, giving the old one
 * OnPointerExit and the new one OnPointerEnter. The injected input's click event reaches OnClick,
 * which raycasts again and calls MouseDown. Construct must run before Initialize subscribes;
 * EnterLogic and ExitLogic switch hover and click handling together.
 */
using CamInteractions;
using UnityEngine;
using Zenject;

namespace CamInteractions
{
    public class CamInteractor : MonoBehaviour
    {
        private InputSystem _input;

        [SerializeField] private Camera cam;
        [SerializeField] private LayerMask layerMask;

        [Inject]
        private void Construct(InputSystem inputSystem)
        {
            Debug.Log("Installed");
            _input = inputSystem;
        }

        /// <summary>
        /// Set only when the hit collider has an IInteractorEnter, so hits on other objects never
        /// become the hovered object.
        /// </summary>
        private GameObject enter = null;

        private bool _canControll = true;

        public void Initialize()
        {
            _input.OnMouseClick += OnClick;
        }

        public void Disable()
        {
            _input.OnMouseClick -= OnClick;
        }

        public void EnterLogic()
        {
            _canControll = true;
        }

        /// <summary>
        /// Ends the current hover before disabling, so the object gets its exit call; without an
        /// IInteractorExit the reference stays set.
        /// </summary>
        public void ExitLogic()
        {
            if (enter != null && enter.TryGetComponent(out IInteractorExit exit))
            {
                exit.OnPointerExit();
                enter = null;
            }
            _canControll = false;
        }

        private void Update()
        {
            if (_canControll)
            {
                // Casts at most 10 units and ignores trigger colliders, so only solid colliders on
                // layerMask count.
                if (Physics.Raycast(cam.ScreenPointToRay(UnityEngine.InputSystem.Mouse.current.position.ReadValue()), out RaycastHit hit, 10, layerMask.value, QueryTriggerInteraction.Ignore))
                {
                    if (enter != null)
                    {
                        // Hitting the same object again returns early, so OnPointerEnter fires
                        // once per hover rather than every frame.
                        if (hit.collider.gameObject != enter)
                        {
                            if (enter.TryGetComponent(out IInteractorExit exit))
                            {
                                exit.OnPointerExit();
                            }
                            enter = null;
                        }
                        else
                            return;
                    }

                    if (hit.collider.TryGetComponent(out IInteractorEnter inter))
                    {
                        enter = hit.collider.gameObject;
                        inter.OnPointerEnter();
                    }
                }
                else
                {
                    if (enter != null && enter.TryGetComponent(out IInteractorExit ext))
                    {
                        enter = null;
                        ext.OnPointerExit();
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the event passes false and control is on; a fresh raycast picks the
        /// target, so it need not be the hovered object.
        /// </summary>
        private void OnClick(bool isClicked)
        {
            if (!isClicked)
            {
                if (_canControll && Physics.Raycast(cam.ScreenPointToRay(UnityEngine.InputSystem.Mouse.current.position.ReadValue()), out RaycastHit hit, 10, layerMask.value, QueryTriggerInteraction.Ignore))
                {
                    if (hit.collider.TryGetComponent(out IMouseDownInteraction interaction))
                    {
                        interaction.MouseDown();
                    }
                }
            }
        }
    }
}
