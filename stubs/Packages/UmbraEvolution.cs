// Stand-in for UmbraEvolution's PerLayerCulling: per-layer cull distances applied to the Camera on the same object.
using System;
using UnityEngine;

namespace UmbraEvolution
{
    public class PerLayerCulling : MonoBehaviour
    {
        [Serializable]
        public class LayerCullInfo
        {
            public string layerName;
            public float cullDistance;
        }

        public LayerCullInfo[] layerCullInfos;

        void Start() { Apply(); }
        void Update() { Apply(); }

        void Apply()
        {
            Camera cam = GetComponent<Camera>();
            if (cam == null || layerCullInfos == null) return;
            var distances = new float[32];
            foreach (LayerCullInfo info in layerCullInfos)
            {
                if (info == null) continue;
                int layer = LayerMask.NameToLayer(info.layerName);
                if (layer >= 0 && layer < 32) distances[layer] = info.cullDistance;
            }
            cam.layerCullDistances = distances;
        }
    }
}
