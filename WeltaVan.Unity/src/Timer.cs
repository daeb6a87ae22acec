/*
 * Frame time that can be scaled and paused. UnityTimer passes on Time.deltaTime through a shared
 * instance. A Timer component takes its parent's delta each Update, multiplies it by Speed or sets
 * it to zero when paused, and adds it to TotalTime. Timers can be chained through Parent.
 */
using WeltaVan;
using UnityEngine;

namespace WeltaVan {
    public interface ITimer
    {
        float DeltaTime { get; }
    }

    class UnityTimer : ITimer
    {
        public static ITimer Instance = new UnityTimer();

        float ITimer.DeltaTime { get { return Time.deltaTime; } }
    }

    public class Timer : VelrotoBehavior, ITimer
    {
        public float DeltaTime { get; protected set; }
        public float TotalTime { get; protected set; }
        public bool Paused = false;

        public ITimer Parent = UnityTimer.Instance;
        public float Speed = 1f;

        private void Start() {
            
        }

        private void Update() {
            if (Paused) {
                DeltaTime = 0;
            } else {
                // With Speed 0.5 and a parent delta of 0.02, the delta is 0.01. A parent Timer
                // gives whatever it computed in its latest Update.
                DeltaTime = Parent.DeltaTime;
                DeltaTime *= Speed;
            }
            TotalTime += DeltaTime;
        }
    }
}
