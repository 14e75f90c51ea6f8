using UnityEngine;

namespace CoverShooter
{
    /// <summary>
    /// Runs in the editor too, so the preview follows the object while editing.
    /// </summary>
    [ExecuteInEditMode, RequireComponent(typeof(Renderer))]
    public class ExplosionPreview : MonoBehaviour
    {
        private Renderer _renderer;
        private Material _material;

        private void Awake()
        {
            _renderer = GetComponent<Renderer>();
            // Works on one private copy of the shared material so _Center and _Radius do not
            // change the shared material.
            _material = Instantiate(_renderer.sharedMaterial);
            _renderer.material = _material;
        }

        private void OnRenderObject()
        {
            if (_material != null)
            {
                _material.SetVector("_Center", transform.position);
                // Radius comes from the x scale only, so scale the object uniformly.
                _material.SetFloat("_Radius", transform.localScale.x);
            }
        }
    }
}
