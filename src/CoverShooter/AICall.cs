/*
 * Two inspector-editable settings structs for AI actors: one picks the mode an AI starts in and a
 * position to investigate, the other calls a named method on another object through Unity
 * messaging.
 */
using UnityEngine;
using System;

namespace CoverShooter {
    [Serializable]
    public struct AIStartSettings {
        [Tooltip("Should the AI return to the starting state when becoming idle.")]
        public bool ReturnOnIdle;
        [Tooltip("Mode in which the AI starts.")]
        public AIStartMode Mode;
        [Tooltip("Position the AI should investigate if the mode is set to searchPosition or investigate.")]
        public Vector3 Position;

        public static AIStartSettings Default() {
            return new AIStartSettings() {
                ReturnOnIdle = false,
                Mode = AIStartMode.patrol,
                Position = Vector3.zero
            };
        }
    }

    [Serializable]
    public struct AICall {
        [Tooltip("Target object that will receive the message.")]
        public GameObject Target;
        [Tooltip("Function name in a script that belongs in the target object.")]
        public string Message;
        [Tooltip("Should the calling Actor component be passed to the called function as an argument.")]
        public bool PassCaller;

        /// <summary>
        /// Does nothing while Target is unset. Otherwise Unity looks up Message by name on the
        /// target's scripts, and the caller is passed as the single argument only when PassCaller
        /// is set.
        /// </summary>
        public void Make(Actor caller) {
            if (Target != null) {
                if (PassCaller) {
                    Target.SendMessage(Message, caller);
                } else {
                    Target.SendMessage(Message);
                }
            }
        }

        /// <summary>
        /// Defaults to sending Spawn along with the caller, but the call stays inert until a Target
        /// is assigned.
        /// </summary>
        public static AICall Default() {
            return new AICall() {
                Target = null,
                Message = "Spawn",
                PassCaller = true
            };
        }
    }
}
