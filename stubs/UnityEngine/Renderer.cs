// Stand-in for the Unity engine: a renderer; it draws nothing and only keeps its state.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; }
        }

        // The first read makes a copy that belongs to this renderer and is used from then on;
        // a clone's renderer sees a copy it does not own and makes its own.
        public Material material
        {
            get
            {
                if (shared == null || shared.owner != this)
                {
                    shared = shared == null ? new Material() : new Material(shared) { name = shared.name + " (Instance)" };
                    shared.owner = this;
                }
                return shared;
            }
            set { shared = value; }
        }

        // The box of the object itself: centred on its position, as big as its world scale.
        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }
}
