/*
 * Caches one Material per shader name, building it from Shader.Find on the first request. Dispose
 * destroys every cached material and empties the cache.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            // A cache hit returns the same Material instance for every later call with that name.
            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                // An unknown shader throws before anything is cached, so a later call looks it up
                // again.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The name uses the text after the last slash; for example, "Hidden/Post FX/Bloom"
                // gives "PostFX - Bloom". With no slash, LastIndexOf returns -1 and the whole name
                // is kept.
                string materialName = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1));

                // DontSave keeps the material out of saved scenes and out of unused-asset
                // unloading, so Dispose is what releases it.
                material = new Material(shader)
                {
                    name = materialName,
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var mat in m_Materials.Values)
                GraphicsUtils.Destroy(mat);

            // Clearing the cache lets the factory be reused, and later Get calls build fresh
            // materials.
            m_Materials.Clear();
        }
    }
}
