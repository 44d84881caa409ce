/*
 * Hosts coroutines and application lifecycle callbacks on a single persistent GameObject, created
 * the first time the class is used. PerformWithDelay and the NetworkHelper overloads start
 * coroutines on that instance, which wait for a delay or a WWW request and then invoke the
 * callback. OnApplicationPause and OnApplicationQuit forward Unity's events to the registered
 * delegates.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace RalbeVex.Private
{
    public class AY_Helper : MonoBehaviour {
        static AY_Helper instance = null;

        static int onSystemCallTime = 0;

        static Action<bool> onSystem = null;
        static Action<bool> onSystemWithStart = null;
        static Action onQuit = null;

        static AY_Helper() {
            // The static constructor creates the object, and Awake, which runs as the component is
            // added, sets instance, so the wrappers can use it right away.
            Init();
        }

        private static void Init() {
            if (instance == null) {
                new GameObject("AY_Helper", new Type[] { typeof(AY_Helper) });
            }         
        }

		/// <summary>
		/// Handlers combine into one multicast delegate: adding the same handler twice makes it run
		/// twice, and RemoveOnSystem removes one such copy.
		/// </summary>
		public static void AddOnSystem(Action<bool> _onSystem) {
			if (onSystem == null) {
				onSystem = _onSystem;
			} else {
				onSystem += _onSystem;
			}
		}

		public static void AddOnSystemWithStart(Action<bool> onSystemWithStart) {
			if (AY_Helper.onSystemWithStart == null) {
				AY_Helper.onSystemWithStart = onSystemWithStart;
			} else {
				AY_Helper.onSystemWithStart += onSystemWithStart;
			}         
		}

		public static void RemoveOnSystem(Action<bool> _onSystem) {
			if (onSystem != null) {
				onSystem -= _onSystem;
			}
		}

		public static void AddOnQuit(Action _onQuit) {
			if (onQuit == null) {
				onQuit = _onQuit;
			} else {
				onQuit += _onQuit;
			}
		}

		public static void RemoveOnQuit(Action _onQuit) {
			if (onQuit != null) {
				onQuit -= _onQuit;
			}
		}

        /// Wrapper Functions
        public static void PerformWithDelay(float delay, Action callback, int iterations = 1)
        {
            instance.StartCoroutine(PerformWithDelayEnumerator(delay, callback, iterations));
        }

        public static void NetworkHelper(string url, WWWForm wwwForm = null, Action<WWW> callback = null)
        {
            instance.StartCoroutine(NetworkHelperEnumetator(url, wwwForm, callback));
        }

        public static void NetworkHelper(string url, int timeout, WWWForm wwwForm, Action<WWW> callback)
        {
            instance.StartCoroutine(NetworkHelperEnumetator(url, timeout, wwwForm, callback));
        }

        public static void NetworkHelper(string url, string jsonStr, Action<WWW> callback = null, Dictionary<string, string> headers = null)
        {
            instance.StartCoroutine(NetworkHelperEnumetator(url, jsonStr, callback, headers));
        }

        public static AY_Helper GetInstance()
        {
            return instance;
        }

        /// Unity Functions
        void Awake () 
        {
            if (instance != null) {
                Destroy(this);
            } else {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        void OnApplicationPause(bool pauseStatus) 
        {
            onSystemCallTime ++;

            if(onSystemWithStart != null) {
                onSystemWithStart(pauseStatus);
            }

            // onSystemWithStart hears every pause change, while onSystem skips the very first call
            // when it reports pauseStatus false. A first call that reports a pause still reaches
            // onSystem.
            if(onSystemCallTime == 1 && pauseStatus == false) {
                return;
            }

            if(onSystem != null) {
                onSystem(pauseStatus);
            }            
        }

        void OnApplicationQuit() 
        {
			if(onQuit != null) {
				onQuit();
			}
        }

        static IEnumerator PerformWithDelayEnumerator(float delay, System.Action callback, int iterations = 1)
        {
            // Zero or a negative count repeats the callback forever, once per delay. Otherwise it
            // runs iterations times, each after a further delay.
            if(iterations <= 0) {
                while(true) {
                    yield return new WaitForSeconds(delay);
                    callback();
                }
            }
            else
            {
                for(int i = 0; i < iterations; i ++)
                {
                    yield return new WaitForSeconds(delay);
                    callback();
                }
            }
        }

        static IEnumerator NetworkHelperEnumetator(string url, WWWForm wwwForm = null, Action<WWW> callback = null)
        {   
            WWW www;
            // Without a form the request is a GET, and with one it is a POST of the form fields.
            if(wwwForm == null) {
                www = new WWW(url);
            } else {
                www = new WWW(url, wwwForm);
            }
            yield return www;
            if(callback != null) {
                callback(www);
            }
        }

        static IEnumerator NetworkHelperEnumetator(string url, int timeout, WWWForm wwwForm, Action<WWW> callback)
        {
            WWW www;
            if(wwwForm == null) {
                www = new WWW(url);
            } else {
                www = new WWW(url, wwwForm);
            }
            // With a positive timeout the callback runs once the request finishes or timeout
            // seconds of game time pass, whichever comes first, so the caller must check isDone.
            // For example, a timeout of 5 on a slow server calls back after about 5 s with an
            // unfinished request.
            if(timeout > 0) {
                float startTime = Time.time;
                while(Time.time - startTime < timeout) {
                    if(www.isDone) { break; }
                    yield return 0;
                }
                if(callback != null) {
                    callback(www);
                }
            } else {
                yield return www;
                if(callback != null) {
                    callback(www);
                }
            }
        }

        static IEnumerator NetworkHelperEnumetator(string url, string jsonStr, Action<WWW> callback = null, Dictionary<string, string> headers = null)
        {
            WWW www;
            if(jsonStr == null) {
                www = new WWW(url);
            } else {
                // A non-null JSON string is posted as its UTF-8 bytes, with the given headers if
                // any, and a null string makes a GET.
                byte[] body = Encoding.UTF8.GetBytes(jsonStr);
                if(headers == null) {
                    www = new WWW(url, body);
                } else {
                    www = new WWW(url, body, headers);
                }
            }
            yield return www;

            if(callback != null) {
                callback(www);
            }
        }
    }
}
