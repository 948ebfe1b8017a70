// Stand-in for the Unity engine, so that the scripts in src/ build and run off Unity. It renders
// nothing, decodes no video and reads no real input device: the host drives the frames, the keys
// and the mouse through UnityHost, Input.PressKey, Input.MoveMouse and Resources.Register.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Video;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Clones a GameObject with its components and children under parent, then wakes the clone.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject can be cloned here, and a component passed in fails. Unity clones
            // the component's whole object and returns the matching component.
            GameObject copia = GameObject.Clonar(original as GameObject, parent);
            copia.name = original.name + "(Clone)";
            foreach (MonoBehaviour comportamiento in copia.GetComponentsInChildren<MonoBehaviour>())
            {
                comportamiento.Llamar("Awake");
            }
            return copia as T;
        }

        /// <summary>
        /// Removal here is immediate and calls no OnDestroy, while Unity destroys at the end of the
        /// frame and calls OnDestroy. A destroyed object here also still compares unequal to null,
        /// unlike with Unity's overloaded ==.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject objeto = (GameObject)obj;
            objeto.transform.SetParent(null);
            foreach (GameObject parte in objeto.Jerarquia().ToList())
            {
                UnityHost.escena.Remove(parte);
            }
        }
    }

    public class GameObject : Object
    {
        public string tag;
        internal List<Component> componentes = new List<Component>();
        private bool activo = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, while Unity gives a new GameObject a plain
            // Transform.
            AddComponent<RectTransform>();
            UnityHost.escena.Add(this);
        }

        public bool activeSelf => activo;
        internal bool activoEnJerarquia => activo && (transform.parent == null || transform.parent.gameObject.activoEnJerarquia);
        public Transform transform => (Transform)componentes[0];

        public void SetActive(bool value)
        {
            // Only the flag changes here, while Unity also calls OnEnable or OnDisable on the
            // object's behaviours.
            activo = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T componente = new T();
            componente.gameObject = this;
            componentes.Add(componente);
            (componente as MonoBehaviour)?.Llamar("Awake");
            return componente;
        }

        public T GetComponent<T>()
        {
            return componentes.OfType<T>().FirstOrDefault();
        }

        // The object itself first, then its children depth first in child order.
        public T[] GetComponentsInChildren<T>()
        {
            // Inactive objects are included here, while Unity's GetComponentsInChildren<T>()
            // leaves them out unless includeInactive is true.
            return Jerarquia().SelectMany(parte => parte.componentes.OfType<T>()).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform actual = transform; actual != null; actual = actual.parent)
            {
                T componente = actual.gameObject.GetComponent<T>();
                if (componente != null)
                    return componente;
            }
            return default;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null here, while Unity throws.
            return UnityHost.escena.FirstOrDefault(objeto => objeto.tag == tag && objeto.activoEnJerarquia);
        }

        internal IEnumerable<GameObject> Jerarquia()
        {
            yield return this;
            foreach (Transform hijo in transform.hijos.ToList())
                foreach (GameObject parte in hijo.gameObject.Jerarquia())
                    yield return parte;
        }

        internal static GameObject Clonar(GameObject original, Transform parent)
        {
            GameObject copia = (GameObject)original.MemberwiseClone();
            copia.componentes = original.componentes.Select(componente => componente.Clonar(copia)).ToList();
            UnityHost.escena.Add(copia);
            copia.transform.SetParent(parent);
            foreach (Transform hijo in original.transform.hijos)
            {
                Clonar(hijo.gameObject, copia.transform);
            }
            return copia;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        internal Component Clonar(GameObject destino)
        {
            Component copia = (Component)MemberwiseClone();
            copia.gameObject = destino;
            copia.AlClonar();
            return copia;
        }

        // Listeners and links added at run time are not copied to a clone, as in Unity.
        protected internal virtual void AlClonar()
        {
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool iniciado;
        private List<(string metodo, double hora, float intervalo)> invocaciones = new List<(string, double, float)>();

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invocaciones.Add((methodName, UnityHost.reloj + time, repeatRate));
        }

        public void CancelInvoke(string methodName)
        {
            invocaciones.RemoveAll(invocacion => invocacion.metodo == methodName);
        }

        internal void Llamar(string metodo)
        {
            GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        internal void LlamarPendientes()
        {
            foreach (var invocacion in invocaciones.Where(invocacion => invocacion.hora <= UnityHost.reloj).ToList())
            {
                invocaciones.Remove(invocacion);
                if (invocacion.intervalo > 0)
                    invocaciones.Add((invocacion.metodo, invocacion.hora + invocacion.intervalo, invocacion.intervalo));
                Llamar(invocacion.metodo);
            }
        }

        protected internal override void AlClonar()
        {
            iniciado = false;
            invocaciones = new List<(string, double, float)>();
        }
    }

    public class Transform : Component
    {
        internal List<Transform> hijos = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation;
        public int childCount => hijos.Count;

        public Transform GetChild(int index) => hijos[index];

        public void SetParent(Transform nuevoPadre)
        {
            parent?.hijos.Remove(this);
            parent = nuevoPadre;
            nuevoPadre?.hijos.Add(this);
        }

        protected internal override void AlClonar()
        {
            hijos = new List<Transform>();
            parent = null;
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect;

        // Anchors are taken at the parent's pivot, so the anchored position is the local one.
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Camera : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
    }

    public class Sprite : Object
    {
    }

    public static class RectTransformUtility
    {
        // Overlay canvas only: the screen point less the rect's position on the screen.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint;
            for (Transform actual = rect; actual != null; actual = actual.parent)
            {
                localPoint = localPoint - ((RectTransform)actual).anchoredPosition;
            }
            return true;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public static Vector3 zero => new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
    }

    public struct Quaternion
    {
        /// <summary>
        /// A zero struct here, while Unity's identity has w = 1.
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct Rect
    {
        public float width, height;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only four keys exist here, while Unity's KeyCode covers the whole keyboard and the mouse
        /// buttons.
        /// </summary>
        Return, Space, LeftArrow, RightArrow
    }

    public static class Input
    {
        private static KeyCode? tecla;
        private static Vector3 movimiento;
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) => tecla == key;

        public static float GetAxis(string axisName)
        {
            // Any other axis name gives 0 here, while Unity throws for an axis that is not set up.
            return axisName == "Mouse X" ? movimiento.x : axisName == "Mouse Y" ? movimiento.y : 0f;
        }

        // Host only: the key counts as pressed in the next frame.
        public static void PressKey(KeyCode key)
        {
            tecla = key;
        }

        // Host only: the movement counts for GetAxis in the next frame.
        public static void MoveMouse(float x, float y)
        {
            Vector3 destino = new Vector3(x, y, 0);
            movimiento = movimiento + (destino - mousePosition);
            mousePosition = destino;
        }

        internal static void Limpiar(bool todo)
        {
            tecla = null;
            movimiento = Vector3.zero;
            if (todo)
                mousePosition = Vector3.zero;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width => 1920;
        /// <summary>
        /// Fixed at 1920 by 1080 here, while in Unity these follow the window or display.
        /// </summary>
        public static int height => 1080;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Resources
    {
        private static Dictionary<string, Object> recursos = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return recursos.GetValueOrDefault(path) as T;
        }

        // Host only: the asset database. An asset is no part of the scene.
        public static void Register(string path, GameObject asset)
        {
            recursos[path] = asset;
            foreach (GameObject parte in asset.Jerarquia())
            {
                UnityHost.escena.Remove(parte);
            }
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            // Calls OnApplicationQuit on the scene's behaviours and returns, leaving the process
            // running, while a Unity player shuts down.
            foreach (MonoBehaviour comportamiento in UnityHost.Comportamientos().ToList())
            {
                comportamiento.Llamar("OnApplicationQuit");
            }
        }
    }

    // Host only: Unity runs the frames and loads the scenes itself.
    public static class UnityHost
    {
        internal static List<GameObject> escena = new List<GameObject>();
        internal static double reloj;

        internal static IEnumerable<MonoBehaviour> Comportamientos()
        {
            return escena.SelectMany(objeto => objeto.componentes.OfType<MonoBehaviour>());
        }

        public static void RunFrame(float seconds)
        {
            reloj += seconds;
            Time.deltaTime = seconds;
            List<MonoBehaviour> activos = Comportamientos().Where(comportamiento => comportamiento.enabled && comportamiento.gameObject.activoEnJerarquia).ToList();
            foreach (MonoBehaviour comportamiento in activos.Where(comportamiento => !comportamiento.iniciado))
            {
                comportamiento.iniciado = true;
                comportamiento.Llamar("Start");
            }
            foreach (MonoBehaviour comportamiento in activos)
            {
                comportamiento.Llamar("Update");
            }
            foreach (MonoBehaviour comportamiento in Comportamientos().ToList())
            {
                comportamiento.LlamarPendientes();
            }
            foreach (VideoPlayer video in escena.SelectMany(objeto => objeto.componentes.OfType<VideoPlayer>()).Where(video => video.isPlaying))
            {
                video.time = Math.Min(video.length, video.time + seconds * video.playbackSpeed);
                if (video.time >= video.length)
                    video.Pause();
            }
            Input.Limpiar(false);
        }

        // Empties the scene and the clock, as loading a new scene does.
        public static void LoadEmptyScene()
        {
            escena.Clear();
            reloj = 0;
            Time.deltaTime = 0;
            Input.Limpiar(true);
            Cursor.visible = true;
        }
    }
}
