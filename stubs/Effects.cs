// Plain stand-in for the Unity engine's particle systems: nothing is drawn or moved. A ParticleSystem
// counts the particles Emit asked for until Clear drops them, and keeps its emission switch and time.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public int particleCount { get; private set; }
        public float time { get; private set; }

        public void Emit(int count) { if (count > 0) particleCount += count; }

        public void Clear(bool withChildren = true)
        {
            particleCount = 0;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Clear(true);
        }

        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            if (restart) { time = 0f; particleCount = 0; }
            time += t;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Simulate(t, true, restart);
        }

        System.Collections.Generic.IEnumerable<ParticleSystem> Children()
        {
            foreach (Transform child in transform)
            {
                ParticleSystem ps = child.GetComponent<ParticleSystem>();
                if (ps != null) yield return ps;
            }
        }
    }
}
