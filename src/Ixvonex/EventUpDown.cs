/*
 * Exposes separate inspector-assignable events for pointer press and release so one UI element can
 * react to each; the EventSystem calls the two handler methods, which only invoke the matching
 * event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Ixvonex
{
    public class EventUpDown : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// An empty subclass lets the parameterless UnityEvent be serialized and shown in the
        /// inspector.
        /// </summary>
        [Serializable]
        public class ClickDownEvent : UnityEvent
        {
        }

        // Event delegates triggered on pointer down.
        [FormerlySerializedAs("onDown")]
        [SerializeField]
        private ClickDownEvent m_OnDown = new ClickDownEvent();

        /// <summary>
        /// Assigning through the setter replaces the event object, dropping any listeners wired to
        /// the old one.
        /// </summary>
        public ClickDownEvent onDown { get { return m_OnDown; } set { m_OnDown = value; } }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            m_OnDown.Invoke();
        }

        [Serializable]
        public class ClickUpEvent : UnityEvent
        {
        }

        // Event delegates triggered on pointer up.
        [FormerlySerializedAs("onUp")]
        [SerializeField]
        private ClickUpEvent m_OnUp = new ClickUpEvent();

        public ClickUpEvent onUp { get { return m_OnUp; } set { m_OnUp = value; } }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            m_OnUp.Invoke();
        }
    }
}
