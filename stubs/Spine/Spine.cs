// Stand-in for the Spine runtime (spine-csharp and spine-unity): skeleton data only, no renderer.
using System;
using UnityEngine;

namespace Spine
{
	public class SkeletonRenderer : MonoBehaviour
	{
		/// <summary>
		/// Nothing here builds the skeleton, so it stays null until a test sets it, whereas
		/// spine-unity's SkeletonRenderer creates it from its skeleton data asset when initialized.
		/// </summary>
		public Skeleton skeleton;
		public bool renderMeshes = true;
	}

	public class Skeleton
	{
		// The same slots: slots in setup order, drawOrder in the order they are drawn.
		public ExposedList<Slot> slots = new ExposedList<Slot>(), drawOrder = new ExposedList<Slot>();
		// [host] `inspect` shows the draw order's attachments and their renderer objects.
		public override string ToString() => "[" + string.Join(", ", Array.ConvertAll(drawOrder.Items[..drawOrder.Count], s => s.attachment)) + "]";
	}

	public class ExposedList<T>
	{
		public T[] Items = new T[4];
		public int Count;
		public void Add(T item)
		{
			if (Count == Items.Length) Array.Resize(ref Items, Count * 2);
			Items[Count++] = item;
		}
	}

	public class Slot
	{
		public Attachment attachment;
	}

	public abstract class Attachment
	{
		public string Name { get; }
		protected Attachment(string name) { Name = name; }
	}

	public class RegionAttachment : Attachment
	{
		public RegionAttachment(string name) : base(name) { }
		public object RendererObject { get; set; }
		public override string ToString() => Name + ": " + RendererObject;
	}

	public class MeshAttachment : Attachment
	{
		public MeshAttachment(string name) : base(name) { }
		public object RendererObject { get; set; }
		public override string ToString() => Name + ": " + RendererObject;
	}

	public class SkinnedMeshAttachment : Attachment
	{
		public SkinnedMeshAttachment(string name) : base(name) { }
		public object RendererObject { get; set; }
		public override string ToString() => Name + ": " + RendererObject;
	}

	public class AtlasRegion
	{
		public AtlasPage page;
		public override string ToString() => "region of " + page.rendererObject;
	}

	public class AtlasPage
	{
		public object rendererObject;
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : SkeletonRenderer
	{
		public bool loop;
		public float timeScale = 1f;
		public bool UnscaledTime;
	}
}
