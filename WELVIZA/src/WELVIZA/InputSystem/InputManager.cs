/*
 * Turns mouse, touch and Escape input into game messages and camera drags. Each Update publishes a
 * back message on Escape and records where a press began when it is not over UI. While the button
 * is held it drags the camera, and on release it ends the drag. A press becomes an interaction
 * either at press time or at release, as Game.Settings.CLICK_ON_MOUSE_UP chooses; on release it
 * fires only if the camera was not dragged. Interact raycasts from the pointer and publishes
 * either a clickable-item message or a floor-movement message, each followed by a UI sound
 * message.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using WELVIZA.Architecture;
using WELVIZA.Camera;
using WELVIZA.Messages;
using SolroLix.Extensions;

namespace WELVIZA.InputSystem
{
    public class InputManager : BaseMonoBehaviour
    {
        private const string NEW_PLAYER_MOVEMENT_POSITION_SOUND = "new_player_movement_position_sound";
        private const string CLICKABLE_ITEM_CLICK_SOUND = "clickable_item_click_sound";

        /// <summary>
        /// Screen point where the tracked press began; the default zero vector means no press is
        /// tracked, and Update then skips drag and release handling.
        /// </summary>
        private Vector3 _mouseStartPosition;

        protected virtual void Update()
        {
            #region Обработка нажатий на android
            // Unity reports the Android back button as Escape, so both publish the same back
            // message.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                MessageExtensions.Publish(new BackButtonClickMessage());
            }
            #endregion

            // Presses that land on UI record no start point, so they cause neither a camera drag
            // nor an interaction.
            if (IsPointerOverGameObject() == false && Input.GetMouseButtonDown(0))
            {
                _mouseStartPosition = Input.mousePosition;

                if (CameraController.Ref)
                {
                    CameraController.Ref._lastPanPos = Input.mousePosition;
                }

                if (!Game.Settings.CLICK_ON_MOUSE_UP)
                {
                    Interact();
                }
            }

            // Nothing to drag or release without a tracked press; this also drops releases whose
            // press began over UI.
            if (_mouseStartPosition == default)
                return;

            // Manual dragging runs only when the camera is not following the player; each frame it
            // gets the fixed start point and the current pointer point.
            if (!Game.Settings.CAMERA_FOLLOW_FOR_PLAYER && Input.GetMouseButton(0) && (CameraController.Ref != null))
            {
                CameraController.Ref.DragCamera(_mouseStartPosition, Input.mousePosition);
            }

            if (Input.GetMouseButtonUp(0))
            {
                _mouseStartPosition = default;

                if (CameraController.Ref)
                {
                    // A release after a drag never counts as a click; a release without a drag
                    // interacts only in click-on-release mode.
                    if (!CameraController.Ref.cameraDragging)
                    {
                        if (Game.Settings.CLICK_ON_MOUSE_UP)
                        {
                            Interact();
                        }
                    }
                    else if (!Game.Settings.CAMERA_FOLLOW_FOR_PLAYER)
                    {
                        // Ends the drag only in free-camera mode, the same condition under which
                        // DragCamera was called.
                        CameraController.Ref.EndDragging();
                    }
                }
            }
        }

        /// <summary>
        /// Casts an unlimited ray from the main camera through the pointer. An IClickable on the
        /// hit collider takes precedence over the Floor layer check, and a hit on anything else
        /// publishes nothing.
        /// </summary>
        private void Interact()
        {
            if (CameraController.Ref.IsNullOrDefault())
                return;

            var camera = CameraController.Ref.mainCamera;
            var pointerPosition = Input.mousePosition;

            if (Physics.Raycast(camera.ScreenPointToRay(pointerPosition), out RaycastHit hitInfo, Mathf.Infinity))
            {
                if (hitInfo.collider.TryGetComponent(typeof(IClickable), out var clickable))
                {
                    MessageExtensions.Publish(new UserInputClickableItemMessage((IClickable)clickable));

                    MessageExtensions.Publish(new PlayUISoundInLibraryMessage(CLICKABLE_ITEM_CLICK_SOUND));
                }
                else if (hitInfo.collider.gameObject.layer == LayerMask.NameToLayer("Floor"))
                {
                    MessageExtensions.Publish(new UserInputPlayerMovementMessage(camera.ScreenToWorldPoint(pointerPosition)));

                    MessageExtensions.Publish(new PlayUISoundInLibraryMessage(NEW_PLAYER_MOVEMENT_POSITION_SOUND));
                }
            }
        }

        /// <summary>
        /// Checks the mouse pointer first. Then it checks each touch that began this frame by its
        /// finger id, because the parameterless check covers only the mouse pointer.
        /// </summary>
        private static bool IsPointerOverGameObject()
        {
            if (EventSystem.current.IsPointerOverGameObject())
                return true;

            if (Input.touchCount > 0)
            {
                if (Input.touches.Any(t => t.phase == TouchPhase.Began && EventSystem.current.IsPointerOverGameObject(t.fingerId)))
                    return true;
            }

            return false;
        }
    }
}
