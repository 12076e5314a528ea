/*
 * Before each render of the skeleton, swaps the renderer object of its attachments so that named
 * attachments draw with a chosen material and the rest with _originalMaterial. On the first
 * render, or when the slot count changes, it walks every slot. For each attachment that has a
 * renderer object, it creates an AtlasRegion whose page carries the chosen material, stores it at
 * that slot's index and assigns it. Later renders reassign the stored regions only when
 * _updateEachFrame is set. Runs in edit mode as well.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Spine
{
    [RequireComponent(typeof (SkeletonRenderer))]
    [ExecuteInEditMode]
    [RequireComponent(typeof (MeshRenderer))]
    public class SpineOverrideAtlasMaterials : MonoBehaviour
    {
        /// <summary>
        /// Filled from the same object by Reset when the component is added in the editor.
        /// </summary>
        [SerializeField]
        private SkeletonRenderer _skeletonRenderer;
        [SerializeField]
        private bool _updateEachFrame;
        [SerializeField]
        private Material _originalMaterial;
        /// <summary>
        /// Matched against attachment names; an attachment with no entry gets _originalMaterial.
        /// </summary>
        [SerializeField]
        private AttachmentMaterialOverrides[] _materialOverrides;

        [Serializable]
        public class AttachmentMaterialOverrides
        {
            public string AttachmentName;
            public Material OverrideMaterial;
        }

        /// <summary>
        /// One entry per slot index; an entry stays null when the slot's attachment had no renderer
        /// object at build time.
        /// </summary>
        private AttachmentOverride[] _attachmentOverrides;

        public class AttachmentOverride
        {
            public int AttachmentIndex;
            public AtlasRegion OverrideAtlasRegion;
        }

        private void OnWillRenderObject()
        {
            if (_skeletonRenderer == null  ||  _skeletonRenderer.skeleton == null)
                return;

            // Overrides are kept per slot in the skeleton's slot order, which animations leave as it
            // is (they reorder only the draw order).
            ExposedList<Slot> slots = _skeletonRenderer.skeleton.slots;

            // The overrides are rebuilt whenever the slot count changes; otherwise they are
            // reapplied only when _updateEachFrame is set.
            var attachmentOverridesCreated = _attachmentOverrides == null || _attachmentOverrides.Length != slots.Count;

            if (attachmentOverridesCreated)
                _attachmentOverrides = new AttachmentOverride[slots.Count];
            else if (!_updateEachFrame)
                return;
               
            for (int i = 0; i < slots.Count; i++)
            {
                Slot slot = slots.Items[i];
                Attachment attachment = slot.attachment;

                // Reapply pass: the stored region goes onto whatever attachment the slot holds
                // now, even if it differs from the one it was built for.
                if (!attachmentOverridesCreated)
                {
                    if (_attachmentOverrides[i] == null)
                        continue;

                    SetAttachmentRendererObject(attachment, _attachmentOverrides[i].OverrideAtlasRegion);
                }
                else
                {
                    // Null for an empty slot, for unsupported attachment types, or for mesh types
                    // while renderMeshes is off, so such slots keep a null entry and are skipped
                    // on reapply.
                    object rendererObject = GetAttachmentRendererObject(attachment);

                    if (rendererObject == null)
                        continue;

                    // The first entry whose name matches wins.
                    var materialOverride = _materialOverrides.FirstOrDefault(mo => mo.AttachmentName == attachment.Name);
                    var overrideMaterial = materialOverride == null ? _originalMaterial : materialOverride.OverrideMaterial;
                    // Only the page's rendererObject is set, so the material reached through the
                    // region's page is the override material; the other region fields keep their
                    // defaults.
                    AtlasRegion rendererObjectOverride = new AtlasRegion {page = new AtlasPage {rendererObject = overrideMaterial}};

                    _attachmentOverrides[i] = new AttachmentOverride {OverrideAtlasRegion = rendererObjectOverride};

                    SetAttachmentRendererObject(attachment, rendererObjectOverride);
                }
            }
        }

        /// <summary>
        /// Handles region, mesh and skinned mesh attachments; any other type, or null, is left
        /// unchanged.
        /// </summary>
        private void SetAttachmentRendererObject(Attachment attachment, object rendererObject)
        {
            var regionAttachment = attachment as RegionAttachment;

            if (regionAttachment != null)
            {
                regionAttachment.RendererObject = rendererObject;
                return;
            }

            var meshAttachment = attachment as MeshAttachment;

            if (meshAttachment != null)
            {
                meshAttachment.RendererObject = rendererObject;
                return;
            }

            var skinnedMeshAttachment = attachment as SkinnedMeshAttachment;

            if (skinnedMeshAttachment != null)
            {
                skinnedMeshAttachment.RendererObject = rendererObject;
            }
        }

        private object GetAttachmentRendererObject(Attachment attachment)
        {
            object rendererObject = null;

            var regionAttachment = attachment as RegionAttachment;

            if (regionAttachment != null)
            {
                rendererObject = regionAttachment.RendererObject;
            }
            else
            {
                // Region attachments are read whatever the renderMeshes setting; mesh types count
                // only when the skeleton renderer draws meshes.
                if (!_skeletonRenderer.renderMeshes)
                    return rendererObject;

                var meshAttachment = attachment as MeshAttachment;

                if (meshAttachment != null)
                {
                    rendererObject = meshAttachment.RendererObject;
                }
                else
                {
                    var skinnedMeshAttachment = attachment as SkinnedMeshAttachment;

                    if (skinnedMeshAttachment != null)
                    {
                        rendererObject = skinnedMeshAttachment.RendererObject;
                    }
                    else
                    {
                        return rendererObject;
                    }
                }
            }
            return rendererObject;
        }

        private void Reset()
        {
            _skeletonRenderer = GetComponent<SkeletonRenderer>();
        }
    }
}
