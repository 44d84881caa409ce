/*
 * Dispatches replies sent as messages to the GameObject named by unityReceiver. AddAction stores
 * an Action<int> per id, and OnNegative, OnPositive or OnNeutral calls the stored handler with 0,
 * 1 or 2 and then removes it, so each handler fires at most once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RalbeVex.Private
{
    public class AY_DialogHelper : MonoBehaviour {
        public static string unityReceiver  = "AY_DialogHelper";

        static AY_DialogHelper instance;
        static Dictionary<string, Action<int>> actionsDic = new Dictionary<string, Action<int>>();

        static AY_DialogHelper() {
            if (instance == null) {
                // The static constructor creates the receiver object on first use of the class,
                // and Awake keeps it across scene loads.
                new GameObject(unityReceiver, new Type[] { typeof(AY_DialogHelper) });
            }
        }

        public static void AddAction(string id, Action<int> action) {
            if (action != null) {
                // A repeated id replaces the earlier handler, and a null action is not stored.
                actionsDic[id] = action;
            }
        }

        void Awake() {
            if (instance != null) {
                UnityEngine.Object.Destroy(this);
            } else {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        // ERROR
        void OnNegative(string id) {
            if (id != null && actionsDic.ContainsKey(id)) {
                if (actionsDic[id] != null)
                    actionsDic[id](0);
                actionsDic.Remove(id);
            }
        }

        // OK
        void OnPositive(string id) {
            if (id != null && actionsDic.ContainsKey(id)) {
                if (actionsDic[id] != null)
                    actionsDic[id](1);
                actionsDic.Remove(id);
            }
        }

        // CANCEL
        void OnNeutral(string id) {
            if (id != null && actionsDic.ContainsKey(id)) {
                if (actionsDic[id] != null)
                    actionsDic[id](2);
                actionsDic.Remove(id);
            }
        }
    }

}
