// examples/Effects: the twelve effect behaviours of src/ (made for effect prefabs, which nothing in src/
// adds) at work. Each one goes on a GameObject of its own with its public fields set, frames of 1/30 s run
// through the engine stand-in's player loop, and what each has changed is printed at a few moments.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// One frame's length; Frames rounds a span to whole frames of this size, so 0.5 s becomes 15
    /// Engine.Step calls.
    /// </summary>
    const float FRAME = 1f / 30f;

    /// <summary>
    /// Title and probe pairs, kept in print order; each probe runs when it is printed, so it reads
    /// the behaviour's state at that moment rather than at setup.
    /// </summary>
    static readonly List<KeyValuePair<string, Func<string>>> s_Reports = new List<KeyValuePair<string, Func<string>>>();

    public static int Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        // Tagged MainCamera, the tag Unity's Camera.main looks up; the FxBillboard probe below
        // measures its direction against this object's position.
        GameObject cameraObj = new GameObject("Main Camera");
        cameraObj.tag = "MainCamera";
        cameraObj.AddComponent<Camera>();
        cameraObj.transform.position = new Vector3(0f, 10f, -10f);

        DelayActive delayed = Effect<DelayActive>(b => b.m_DelayTime = 0.5f);
        Report("DelayActive (0.5 s)", () => delayed.gameObject.activeSelf ? "shown" : "hidden");

        DelayDestroyBhr doomed = Effect<DelayDestroyBhr>(b => b.delayTime = 0.8f);
        // The probe relies on UnityEngine.Object's bool conversion, which turns false once the
        // object has been destroyed.
        Report("DelayDestroyBhr (0.8 s)", () => doomed ? "still there" : "destroyed");

        FxBillboard billboard = Effect<FxBillboard>(b => b.transform.position = new Vector3(5f, 0f, 0f));
        Report("FxBillboard", () =>
        {
            Vector3 toCamera = (cameraObj.transform.position - billboard.transform.position).normalized;
            // A dot product above 0.999 between two unit vectors means an angle under about 2.6
            // degrees.
            bool facing = Vector3.Dot(billboard.transform.forward, toCamera) > 0.999f;
            return "forward " + billboard.transform.forward + (facing ? ", faces the camera" : ", does not face the camera");
        });

        // The MeshRenderer is added in setup while the object is still inactive, so the renderer
        // is already there when the behaviour wakes; the probe reads its material's offset.
        AnimationScrollTexture scroll = Effect<AnimationScrollTexture>(b => { b.gameObject.AddComponent<MeshRenderer>(); b.m_Speed = 0.5f; });
        Report("AnimationScrollTexture (0.5/s)", () => "texture offset y " + scroll.GetComponent<Renderer>().material.mainTextureOffset.y.ToString("F2"));

        AutoRotary rotary = Effect<AutoRotary>(b => b.vector = new Vector3(0f, 90f, 0f));
        Report("AutoRotary (90°/s on y)", () => "rotation " + rotary.transform.eulerAngles);

        // Assigned inside the setup delegate, which Effect runs before it returns, so the probe
        // never finds it null.
        MeshRenderer faded = null;
        Effect<MaterialAlphaFadeEffect>(b =>
        {
            faded = new GameObject("Mesh").AddComponent<MeshRenderer>();
            faded.transform.SetParent(b.transform);
            // Only the child renderer carries the tint, starting at alpha 0.8; the probe reads
            // that child, not the effect's own object.
            faded.material.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.8f));
            b.m_Duration = 1f;
            b.m_Repeat = false;
        });
        Report("MaterialAlphaFadeEffect (1 s)", () => "child's alpha " + faded.material.GetColor("_TintColor").a.ToString("F2"));

        MoveEffect move = Effect<MoveEffect>(b => { b.m_XSpeed = 1f; b.m_Duration = 1.5f; b.m_Relation = MoveEffect.Relation.World; });
        Report("MoveEffect (x 1/s, 1.5 s)", () => "position " + move.transform.position);

        RandomRotationEffect spin = Effect<RandomRotationEffect>(b => b.m_Internal = 0.5f);
        Report("RandomRotationEffect (0.5 s)", () => "rotation " + spin.transform.eulerAngles + " (a random turn each time)");

        RotateAnimation rotate = Effect<RotateAnimation>();
        Report("RotateAnimation (100°/s on y)", () => "rotation " + rotate.transform.eulerAngles);

        RotateAroundEffect around = Effect<RotateAroundEffect>(b => { b.m_Rotate = new Vector3(0f, 0f, 90f); b.m_Duration = 1f; });
        Report("RotateAroundEffect (90°/s, 1 s)", () => "rotation " + around.transform.eulerAngles);

        ScaleCurvesEffect scale = Effect<ScaleCurvesEffect>(b => { b.transform.localScale = new Vector3(2f, 2f, 2f); b.gameObject.AddComponent<Projector>(); });
        Report("ScaleCurvesEffect (to 2, 1 s)", () => "scale " + scale.transform.localScale
            + ", projector size " + scale.GetComponent<Projector>().orthographicSize.ToString("F2"));

        // The parent moves along z (a MoveEffect with no duration), the StayEffect child stays where it started.
        MoveEffect mover = Effect<MoveEffect>(b => { b.m_ZSpeed = 1f; b.m_Relation = MoveEffect.Relation.World; });
        // Parenting happens in setup, before the StayEffect wakes, so it starts out already under
        // the moving parent; mover has to be built first for this.
        StayEffect stay = Effect<StayEffect>(b => b.transform.SetParent(mover.transform));
        Report("StayEffect", () => "position " + stay.transform.position + ", its parent at " + mover.transform.position);

        float shown = 0f;
        foreach (float moment in new[] { 0f, FRAME, 0.5f, 1f, 2f })
        {
            // Only the gap since the last print is stepped: the moments 0, 1/30, 0.5, 1 and 2 s
            // give 0, 1, 14, 15 and 30 frames, 60 in all.
            Frames(moment - shown);
            shown = moment;
            // The exact comparison holds because the first moment is the literal 0f; later headers
            // print Time.time as the engine has advanced it.
            Console.WriteLine(moment == 0f ? "after setup (0 frames):" : "at " + Time.time.ToString("F2") + " s:");
            foreach (KeyValuePair<string, Func<string>> report in s_Reports)
                Console.WriteLine("  " + report.Key.PadRight(32) + report.Value());
        }
        // Exit code 1 if the engine recorded any exception during the run.
        return Engine.Exceptions.Count == 0 ? 0 : 1;
    }

    // An object of its own for one behaviour, its fields set before it wakes (as in a prefab).
    static T Effect<T>(Action<T> setup = null) where T : MonoBehaviour
    {
        GameObject go = new GameObject(typeof(T).Name);
        // Inactive first, so AddComponent does not wake the behaviour; the setup delegate can set
        // fields, parent the object or add components before SetActive(true) starts it. A null
        // setup leaves every field at its default, as with RotateAnimation.
        go.SetActive(false);
        T behaviour = go.AddComponent<T>();
        if (setup != null)
            setup(behaviour);
        go.SetActive(true);
        return behaviour;
    }

    static void Report(string title, Func<string> what)
    {
        s_Reports.Add(new KeyValuePair<string, Func<string>>(title, what));
    }

    static void Frames(float seconds)
    {
        // Rounding absorbs float error, so a quotient a hair below 15 still gives 15 frames; a
        // zero or negative span gives none.
        for (int i = 0; i < (int)Math.Round(seconds / FRAME); i++)
            Engine.Step(FRAME);
    }
}
