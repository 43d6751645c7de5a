/*
 * Moves the arm transforms for drawing only. Update looks for the arm components at most once a
 * second. LateUpdate saves each pose and applies the configured offset and turn. A coroutine puts
 * the saved pose back after rendering, so game code sees the original pose next frame. ArmTarget's
 * applied flag keeps each Apply paired with one Restore.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ArmPositionClassic
{
    /// <summary>
    /// The high execution order runs this LateUpdate after most other scripts, so the offset lands
    /// on top of the game's own pose for the frame.
    /// </summary>
    [DefaultExecutionOrder(32000)]
    public class ArmMover : MonoBehaviour
    {
        // Classic arm:
        //   FistControl: the arm;
        //   HookArm: Whiplash (green arm), may lie inside FistControl, optional.
        private readonly ArmTarget fists = new ArmTarget("FistControl");
        private readonly ArmTarget whiplash = new ArmTarget("HookArm");

        private float nextCheck;

        private void Start()
        {
            StartCoroutine(RestoreAtEndOfFrame());
        }

        private IEnumerator RestoreAtEndOfFrame()
        {
            WaitForEndOfFrame wait = new WaitForEndOfFrame();
            while (true)
            {
                yield return wait;
                fists.Restore();
                whiplash.Restore();
            }
        }

        private void Update()
        {
            // Unscaled time keeps the search going when the time scale is zero. Find returns at
            // once for a target that is already found.
            if (Time.unscaledTime < nextCheck)
            {
                return;
            }
            nextCheck = Time.unscaledTime + 1f;

            fists.Find();
            whiplash.Find();
        }

        private void LateUpdate()
        {
            // Restoring first means the pose saved by Apply is the game's pose, so offsets never
            // stack even if the end-of-frame restore did not run.
            fists.Restore();
            whiplash.Restore();

            if (!Plugin.ModEnabled.value)
            {
                return;
            }

            Vector3 offset = new Vector3(Plugin.PosX.value, Plugin.PosY.value, Plugin.PosZ.value);
            Quaternion turn = Quaternion.Euler(Plugin.RotX.value, Plugin.RotY.value, Plugin.RotZ.value);

            fists.Apply(offset, turn);

            // When HookArm is a child of FistControl, it already moves with its parent. Applying
            // the offset again would move it twice.
            if (Plugin.MoveWhiplash.value && !whiplash.IsInside(fists))
            {
                whiplash.Apply(offset, turn);
            }
        }
    }

    internal class ArmTarget
    {
        private readonly string className;
        private Type type;
        private Transform transform;
        private Vector3 savedPosition;
        private Quaternion savedRotation;
        private bool applied;
        private bool warned;

        public ArmTarget(string className)
        {
            this.className = className;
        }

        public void Find()
        {
            if (transform != null)
            {
                return;
            }
            // A lost transform means its saved pose belongs to a gone object, so Restore must not
            // write it back.
            applied = false;

            if (type == null)
            {
                type = Type.GetType(className + ", Assembly-CSharp");
            }
            if (type == null)
            {
                if (!warned)
                {
                    Plugin.Log.LogWarning("Класс " + className + " не найден в игре.");
                }
                warned = true;
                return;
            }

            Component found = UnityEngine.Object.FindObjectOfType(type) as Component;
            if (found == null)
            {
                return;
            }

            transform = found.transform;
            Plugin.Log.LogInfo("Найден объект " + className + ": " + transform.name);
        }

        public bool IsInside(ArmTarget other)
        {
            return transform != null && other.transform != null && transform.IsChildOf(other.transform);
        }

        public void Apply(Vector3 offset, Quaternion rotation)
        {
            // Only one save per cycle is allowed. A second Apply before Restore would save the
            // already moved pose.
            if (transform == null || applied)
            {
                return;
            }
            savedPosition = transform.localPosition;
            savedRotation = transform.localRotation;

            transform.localPosition = savedPosition + offset;
            // The turn is multiplied on the left, so it acts about the parent's axes. For example,
            // RotY 90 yaws the arm about the parent's up axis.
            transform.localRotation = rotation * savedRotation;
            applied = true;
        }

        public void Restore()
        {
            if (!applied)
            {
                return;
            }
            applied = false;
            if (transform == null)
            {
                return;
            }
            transform.localPosition = savedPosition;
            transform.localRotation = savedRotation;
        }
    }
}
