// Stand-in for the game engine's UI, events and scene management: UI components hold their
// values (text, sprite, colour, fill); buttons invoke their listeners when clicked; scenes are
// built by code that the host registers under their names.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();

        internal UnityEventBase CloneFor(Func<Delegate, Delegate> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.listeners.AddRange(listeners.Select(remap));
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction l in listeners.ToList()) l(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public bool dragging;
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }
        public GameObject currentSelectedGameObject { get; set; }

        /// <summary>
        /// The UI objects under the pointer. UI has no screen layout here, so they are the active
        /// ones the host set with Host.SetUIUnderPointer.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var go in Input.uiUnderPointer)
                if (go != null && go.activeInHierarchy) raycastResults.Add(new RaycastResult { gameObject = go });
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A tap: the button becomes the EventSystem's selected object, then its onClick runs.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable && EventSystem.current != null) EventSystem.current.currentSelectedGameObject = gameObject;
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }

        public virtual void OnPointerUp(PointerEventData eventData) { }

        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    /// <summary>Lays out its children in a grid; the stand-in has no layout, so it only holds them.</summary>
    public class GridLayoutGroup : UIBehaviour { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data?.name; } }
        public int buildIndex { get { return data?.buildIndex ?? -1; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(Host.ActiveScene); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { Host.RequestLoad(sceneName, -1, mode, null); }

        public static void LoadScene(int sceneBuildIndex) { Host.RequestLoad(null, sceneBuildIndex, LoadSceneMode.Single, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Host.RequestLoad(sceneName, -1, LoadSceneMode.Single, op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            Host.RequestLoad(null, sceneBuildIndex, LoadSceneMode.Single, op);
            return op;
        }
    }
}

namespace TMPro
{
    /// <summary>Stand-in for TextMeshPro 3D text: holds its text and face colour.</summary>
    public class TextMeshPro : UnityEngine.MonoBehaviour
    {
        public string text = "";
        public UnityEngine.Color32 faceColor = new UnityEngine.Color32(255, 255, 255, 255);
    }
}
