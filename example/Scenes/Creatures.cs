// The creatures' prefab templates that the scripts load by name: the page prefabs (toy and platter)
// that tracked pages and cards spawn, and the viewer's creature, platter, be-it, skeleton and joystick
// versions. Each creature has labels (LabelNode) that name its data.csv entries.
using UnityEngine;

public static class Creatures
{
	/// <summary>The book's creatures, in book order, with the parts their labels name.</summary>
	public static readonly string[] Titles = { "Lion", "Zebra", "Elephant" };

	static readonly string[][] parts = { new[] { "Mane", "Paws" }, new[] { "Stripes", "Hooves" }, new[] { "Trunk", "Tusks" } };

	public static void RegisterAssets()
	{
		for (int i = 0; i < Titles.Length; i++)
		{
			string title = Titles[i];
			string[] labels = parts[i];
			Build.Asset(title + " - Page - Toy", () =>
			{
				GameObject toy = Animal(title + " - Page - Toy");
				GameObject inner = Build.Obj("GameObject", toy.transform);
				Labels(inner.transform, title, labels, false);
				return toy;
			});
			Build.Asset(title + " - Page - Platter", () =>
			{
				GameObject platter = Animal(title + " - Page - Platter");
				Build.Obj("Particles", platter.transform).Add<ParticleSystem>().Play();
				if (title == "Zebra") Burst(platter.transform);
				return platter;
			});
			Build.Asset(title + " - Viewer - Toy", () =>
			{
				GameObject toy = Animal(title + " - Viewer - Toy");
				Labels(toy.transform, title, labels, true);
				return toy;
			});
			Build.Asset(title + " - Viewer - Platter", () => Animal(title + " - Viewer - Platter"));
			Build.Asset("_Viewer_BeIt/" + title + " - Viewer - Toy", () => Animal(title + " - BeIt"));
			Build.Asset("_Viewer_Skeleton/" + title, () => Animal(title + " - Skeleton"));
			Build.Asset("_Viewer_Joystick/" + title, () =>
			{
				GameObject walker = Build.Obj(title + " - Joystick");
				Animal(title).transform.SetParent(walker.transform, false);
				walker.Add<ViewerJoystickCreature>();
				return walker;
			});
		}
	}

	/// <summary>
	/// A burst (ExpressForce) that throws a rock when the platter shows and records its flight; when the
	/// platter hides, the rock replays the recording.
	/// </summary>
	static void Burst(Transform platter)
	{
		GameObject burst = Build.Obj("Burst", platter);
		GameObject rock = Build.Obj("Rock", burst.transform, 0f, 0.5f);
		Build.Mesh(rock);
		burst.Add<ExpressForce>(e => e.affected = new[] { rock.Add<Rigidbody>() });
	}

	/// <summary>A creature: a mesh, its clips and its sounds.</summary>
	public static GameObject Animal(string name)
	{
		GameObject go = Build.Obj(name);
		Build.Mesh(go);
		go.Add<Animation>();
		go.Add<AudioSource>(a => { a.clip = Build.Clip(name + " sound"); a.playOnAwake = false; });
		return go;
	}

	/// <summary>The labels: each a LabelNode naming its data.csv entry (category = title), a label and a toggle.</summary>
	static void Labels(Transform parent, string title, string[] names, bool inViewer)
	{
		GameObject labels = Build.Obj("Labels", parent);
		labels.Add<LabelToggle>();
		for (int i = 0; i < names.Length; i++)
		{
			GameObject node = Build.Obj(names[i], labels.transform, i * 0.5f - 0.25f, 0.5f);
			node.Add<LabelNode>(n => n.nInfo = new NodeInfo { category = title, subCategory = names[i] });
			Build.Label(node.transform, "Label", names[i]);
			if (inViewer) node.Add<UIToggle>();
			Build.Box(node, 0.4f, 0.2f, 0.1f);
		}
	}
}
