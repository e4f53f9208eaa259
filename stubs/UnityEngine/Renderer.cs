// Stand-in for the engine's Renderer and MeshRenderer: which materials an object is drawn with
// (nothing is drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool isEnabled = true;
		// Never changed in place (a copied renderer may share the array): replaced instead.
		Material[] slots = new Material[1];

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

		public Material sharedMaterial
		{
			get { return slots.Length > 0 ? slots[0] : null; }
			set { slots = slots.Length == 0 ? new Material[1] : (Material[])slots.Clone(); slots[0] = value; }
		}

		public Material[] sharedMaterials { get { return (Material[])slots.Clone(); } }

		/// <summary>This renderer's own material: the first time it is read a copy of the shared one
		/// replaces it, so changes touch this object only.</summary>
		public Material material
		{
			get { return slots.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; if (value != null) value.owner = this; }
		}

		Material Own(int i)
		{
			Material m = slots[i];
			if (m != null && m.owner != this)
			{
				m = new Material(m);
				m.name = slots[i].name + " (Instance)";
				m.owner = this;
				slots = (Material[])slots.Clone();
				slots[i] = m;
			}
			return m;
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
