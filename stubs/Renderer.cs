/* Stands in for Unity's Renderer and MeshRenderer: hold the materials (reading them gives this renderer's own copies) and shadow settings. */
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material[] _materials = new Material[0];
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public bool receiveShadows = true;

        // Like Unity, reading copies each material not yet this renderer's own and uses the copy from then on.
        public Material[] materials
        {
            get
            {
                _materials = Array.ConvertAll(_materials, m => m == null || m.owner == this ? m
                    : new Material(m) { name = m.name + " (Instance)", owner = this });
                return (Material[])_materials.Clone();
            }
            set { _materials = (Material[])value.Clone(); }
        }

        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set { var a = _materials.Length == 0 ? new Material[1] : (Material[])_materials.Clone(); a[0] = value; _materials = a; }
        }
    }

    public class MeshRenderer : Renderer { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
