using System.Reflection;
using Spine;
using UnityEngine;
using Xunit;

public class RenderTests : Harness
{
	static void Start() => Run("click menu/new_game", "wait 0.5", "click cutscene/skip", "wait 1");

	// Before drawing, each attachment gets a region with its override material or the original one.
	[Fact]
	public void SpineAttachmentsGetOverrideMaterials()
	{
		Start();
		Assert.Contains("skeleton = [head: region of head_glow (UnityEngine.Material), coat: region of atlas (UnityEngine.Material), cape: region of atlas", Run("inspect world/spine_figure"));
	}

	// Rebuilt only when the slot count changes, else reapplied only with _updateEachFrame, to each slot's own attachment; meshes only with renderMeshes.
	[Fact]
	public void OverridesRebuildOnCountChangeAndSkipMeshes()
	{
		Start();
		var go = Find("world/spine_figure");
		var skeleton = go.GetComponent<SkeletonRenderer>();
		var draw = skeleton.skeleton.drawOrder;
		var head = (RegionAttachment)draw.Items[0].attachment;
		var coat = (MeshAttachment)draw.Items[1].attachment;
		var mine = new AtlasRegion { page = new AtlasPage() };
		head.RendererObject = mine;
		Host.Frame();
		Assert.Same(mine, head.RendererObject);

		skeleton.renderMeshes = false;
		coat.RendererObject = mine;
		var hat = new RegionAttachment("hat") { RendererObject = mine };
		var hatSlot = new Slot { attachment = hat };
		draw.Add(hatSlot); skeleton.skeleton.slots.Add(hatSlot);
		Host.Frame();
		Assert.Same(mine, coat.RendererObject);
		Assert.Equal(("head: region of head_glow (UnityEngine.Material)", "hat: region of atlas (UnityEngine.Material)"), (head.ToString(), hat.ToString()));

		var applied = head.RendererObject;
		var overrides = go.GetComponent<SpineOverrideAtlasMaterials>();
		overrides.GetType().GetField("_updateEachFrame", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(overrides, true);
		head.RendererObject = mine;
		Host.Frame();
		Assert.Same(applied, head.RendererObject);

		var hatRegion = hat.RendererObject;
		(draw.Items[0], draw.Items[3]) = (draw.Items[3], draw.Items[0]);
		Host.Frame();
		Assert.Equal((applied, hatRegion), (head.RendererObject, hat.RendererObject));
	}

	// The particles keep simulating by unscaled time while the game is paused.
	[Fact]
	public void ParticlesRunWhilePaused()
	{
		Start();
		var particles = Get<ParticleSystem>("world/particles");
		Run("click gui/pause_toggle");
		float at = particles.time;
		Run("wait 1");
		Assert.Equal(0, Time.timeScale);
		Assert.InRange(particles.time - at, 0.99f, 1.1f);
	}
}
