// Stand-in for Unity's MonoBehaviour: the messages by name (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy), coroutines and Invoke, all run by the frame loop in EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        public bool useGUILayout { get; set; } = true;

        internal override void OnAwake() { EngineLoop.CallByName(this, "Awake", null, false); }
        internal override void OnEnabled() { EngineLoop.CallByName(this, "OnEnable", null, false); }
        internal override void OnDisabled()
        {
            EngineLoop.CallByName(this, "OnDisable", null, false);
            if (gameObject == null || !gameObject.activeInHierarchy) StopAllCoroutines();
        }
        internal override void OnDestroyed()
        {
            StopAllCoroutines();
            CancelInvoke();
            if (m_awoken) EngineLoop.CallByName(this, "OnDestroy", null, false);
        }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            if (!isActiveAndEnabled && !(gameObject != null && gameObject.activeInHierarchy))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                co.m_done = true;
                return co;
            }
            m_coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = EngineLoop.CallForResult(this, methodName, value) as IEnumerator;
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            Coroutine co = StartCoroutine(routine);
            co.m_methodName = methodName;
            return co;
        }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in m_coroutines.Where(c => c.m_methodName == methodName).ToList()) c.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in m_coroutines.Where(c => c.m_root == routine).ToList()) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in m_coroutines.ToList()) c.Stop(); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
    }
}
