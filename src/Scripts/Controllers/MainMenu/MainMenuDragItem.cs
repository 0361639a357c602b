/*
 * Detects horizontal swipes on a UI element and reports them through OnDragSuccess. BeginDrag
 * records the start point, each Drag moves the end point, and EndDrag compares the two against a
 * threshold of 15 percent of the screen height.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Controllers.MainMenu
{
    public class MainMenuDragItem : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler 
    {
        private Vector3 _previousTargetPos;

        private Vector2 dragStartedPosition; 
        private Vector2 dragEndedPosition;

        private float dragDistance;

        private void Awake()
        {
            // Screen may not be read in a field initializer, so the threshold is taken here.
            dragDistance = Screen.height * 15 / 100;
        }
        
        public void OnDrag(PointerEventData eventData)
        {
            dragEndedPosition = eventData.position;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragStartedPosition = eventData.position;
            dragEndedPosition = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // A drag passes if either axis exceeds the threshold, and then only the larger axis
            // decides the direction, so a mainly vertical or equal drag raises nothing. With a
            // threshold of 162, a drag 200 right and 50 up passes, and because 200 > 50 it fires
            // Right.
            if (Mathf.Abs(dragEndedPosition.x - dragStartedPosition.x) > dragDistance || Mathf.Abs(dragEndedPosition.y - dragStartedPosition.y) > dragDistance) 
            {
                var xDis = Mathf.Abs(dragEndedPosition.x - dragStartedPosition.x);
                var yDis = Mathf.Abs(dragEndedPosition.y - dragStartedPosition.y);
                
                if (xDis > yDis) // horizontal drag
                {
                    if (dragEndedPosition.x > dragStartedPosition.x) // Right swipe
                    {
                        FireOnDragSuccess(WindowParallaxDirections.Right);
                    }
                    else // Left swipe
                    {
                        FireOnDragSuccess(WindowParallaxDirections.Left);
                    }
                }

            }         
        }

        private void FireOnDragSuccess(WindowParallaxDirections direction)
        {
            if (OnDragSuccess != null)
            {
                OnDragSuccess(direction);
            }
        }

        /// <summary>
        /// Public delegate field; subscribers add with += and FireOnDragSuccess skips the call when
        /// none are attached.
        /// </summary>
        public Action<WindowParallaxDirections> OnDragSuccess;
    }
}
