using System;
using UnityEngine;

namespace SharedCode
{
    /// <summary>
    /// Gaze selector: casts a ray from the main camera (the Cardboard head) each frame, tells when
    /// the gaze comes onto and leaves an object, and passes a tap on to whatever is looked at.
    /// </summary>
    public class Select : MonoBehaviour
    {
        /// <summary>
        /// Handlers check GetLastHit() themselves, since every listener hears every object.
        /// </summary>
        public static event Action OnLookAt;
        public static event Action OnLookAway;
        public static event Action OnSelectPass;

        /// <summary>
        /// The reticle; HoverManager places and scales its parent canvas.
        /// </summary>
        public GameObject cursor;

        private static Select _instance;

        /// <summary>
        /// Falls back to a scene search, so a script whose Awake runs before this one still finds
        /// it.
        /// </summary>
        public static Select instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<Select>();
                }
                return _instance;
            }
        }

        RaycastHit lastHit;
        /// <summary>
        /// Kept apart from lastHit, so the object still gets OnLookAway when its collider is
        /// destroyed under the gaze.
        /// </summary>
        Transform lookedAt;

        void Awake()
        {
            _instance = this;
        }

        void Update()
        {
            Transform head = Camera.main.transform;
            lastHit = new RaycastHit();
            // RaycastAll gives its hits in no set order, so the nearest is kept. An object set
            // unselectable lets the gaze through to what is behind it, as a disabled collider would.
            foreach (RaycastHit hit in Physics.RaycastAll(head.position, head.forward))
            {
                SelectableObjectMobile selectable = hit.transform.GetComponent<SelectableObjectMobile>();
                if ((selectable == null || selectable.isSelectable) && (lastHit.collider == null || hit.distance < lastHit.distance))
                    lastHit = hit;
            }

            if (!ReferenceEquals(lastHit.transform, lookedAt))
            {
                bool wasLooking = !ReferenceEquals(lookedAt, null);
                lookedAt = lastHit.transform;
                if (wasLooking && OnLookAway != null)
                    OnLookAway();
                if (lookedAt != null && OnLookAt != null)
                    OnLookAt();
            }

            if (lookedAt != null && MobileInput.GetTapDown() && OnSelectPass != null)
                OnSelectPass();
        }

        /// <summary>
        /// This frame's nearest selectable hit; its transform is null when the gaze is on nothing.
        /// </summary>
        public RaycastHit GetLastHit()
        {
            return lastHit;
        }
    }
}
