// Stand-in for the Unity engine's Animator (not Unity's code): a state plays the controller's clip of that name and fires its AnimationEvents.
using System;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    // Built by the host (Unity's come from the editor): name, length, loop and events.
    public class AnimationClip : Object
    {
        public float length;
        public bool loop;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    // Built by the host from its clips, one per state named like the clip; the first is the default state, played on assignment.
    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController(params AnimationClip[] clips)
        {
            animationClips = clips;
        }

        public AnimationClip[] animationClips { get; }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController controller;
        AnimationClip clip;
        float clipTime;
        bool fresh;
        int plays;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                clip = null;
                currentStateName = null;
                if (value != null && value.animationClips.Length > 0)
                {
                    Play(value.animationClips[0].name);
                }
            }
        }

        // Not Unity's: the state last played, for the host's printing.
        public string currentStateName { get; private set; }

        // Playing a state starts its clip from the beginning; the state already playing goes on, as in Unity.
        public void Play(string stateName)
        {
            if (stateName == currentStateName)
            {
                return;
            }
            currentStateName = stateName;
            clip = controller == null ? null : Array.Find(controller.animationClips, c => c.name == stateName);
            clipTime = 0;
            fresh = true;
            plays++;
        }

        // Each event whose time falls in this frame's stretch of the clip is sent to the object, as Unity does.
        internal void Advance(float dt)
        {
            if (clip == null)
            {
                return;
            }
            int play = plays;
            float from = clipTime;
            clipTime += dt;
            while (true)
            {
                foreach (AnimationEvent e in clip.events)
                {
                    if ((fresh ? e.time >= from : e.time > from) && e.time <= clipTime)
                    {
                        SendMessage(e.functionName, e.stringParameter);
                        if (play != plays || destroyed)
                        {
                            return;
                        }
                    }
                }
                fresh = false;
                if (!clip.loop || clip.length <= 0 || clipTime < clip.length)
                {
                    break;
                }
                clipTime -= clip.length;
                from = 0;
                fresh = true;
            }
            if (!clip.loop)
            {
                clipTime = Math.Min(clipTime, clip.length);
            }
        }
    }
}
