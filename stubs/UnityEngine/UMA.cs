// Stand-in for the UMA character package as the character customizer uses it: libraries that make
// slots, overlays and races by the names they know, a recipe of slots, overlays and DNA, a text
// recipe that keeps it as JSON, and a generator that builds a dirty avatar in its next Update.
// Nothing is drawn: a build gives the avatar its Animator and tells it the character exists.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Events;

namespace UMA
{
	public class RaceData
	{
		public string raceName;
	}

	/// <summary>
	/// One texture layer of a slot, tinted by its colour.
	/// </summary>
	public class OverlayData
	{
		public string overlayName;
		public Color color = Color.white;
	}

	/// <summary>
	/// One mesh part of the character with its overlays, lowest layer first.
	/// </summary>
	public class SlotData
	{
		public string slotName;
		List<OverlayData> overlayList = new List<OverlayData>();

		public void AddOverlay(OverlayData overlay) { overlayList.Add(overlay); }

		public List<OverlayData> GetOverlayList() { return overlayList; }

		/// <summary>
		/// Shares the list itself, so two slots given one list change together.
		/// </summary>
		public void SetOverlayList(List<OverlayData> overlays) { overlayList = overlays; }

		public void RemoveOverlay(string overlayName) { overlayList.RemoveAll(overlay => overlay.overlayName == overlayName); }

		/// <summary>
		/// Colours every overlay of this name; a slot without one is left as it is.
		/// </summary>
		public void SetOverlayColor(Color color, string overlayName)
		{
			foreach (OverlayData overlay in overlayList)
			{
				if (overlay.overlayName == overlayName)
					overlay.color = color;
			}
		}
	}

	public class SlotLibrary : MonoBehaviour
	{
		public string[] slotNames;

		/// <summary>
		/// Makes a new slot without overlays; a name the library does not know throws.
		/// </summary>
		public SlotData InstantiateSlot(string name)
		{
			if (Array.IndexOf(slotNames, name) < 0)
				throw new ArgumentException("Slot '" + name + "' is not in the slot library");
			return new SlotData { slotName = name };
		}
	}

	public class OverlayLibrary : MonoBehaviour
	{
		public string[] overlayNames;

		/// <summary>
		/// Makes a new white overlay; a name the library does not know throws.
		/// </summary>
		public OverlayData InstantiateOverlay(string name)
		{
			if (Array.IndexOf(overlayNames, name) < 0)
				throw new ArgumentException("Overlay '" + name + "' is not in the overlay library");
			return new OverlayData { overlayName = name };
		}

		public OverlayData InstantiateOverlay(string name, Color color)
		{
			OverlayData overlay = InstantiateOverlay(name);
			overlay.color = color;
			return overlay;
		}
	}

	public class RaceLibrary : MonoBehaviour
	{
		public string[] raceNames;

		/// <summary>
		/// A name the library does not know throws.
		/// </summary>
		public RaceData GetRace(string name)
		{
			if (Array.IndexOf(raceNames, name) < 0)
				throw new ArgumentException("Race '" + name + "' is not in the race library");
			return new RaceData { raceName = name };
		}
	}

	/// <summary>
	/// The libraries that a recipe is loaded through; an avatar finds the scene's one.
	/// </summary>
	public class UMAContext : MonoBehaviour
	{
		public SlotLibrary slotLibrary;
		public OverlayLibrary overlayLibrary;
		public RaceLibrary raceLibrary;
	}

	/// <summary>
	/// A set of shape values, each from 0 to 1; a recipe keeps every public float field.
	/// </summary>
	public abstract class UMADnaBase
	{
	}

	public class UMADnaHumanoid : UMADnaBase
	{
		public float armWidth = 0.5f;
		public float forearmWidth = 0.5f;
		public float legsSize = 0.5f;
		public float lowerMuscle = 0.5f;
		public float lowerWeight = 0.5f;
		public float height = 0.5f;
		public float waist = 0.5f;
		public float upperMuscle = 0.5f;
		public float upperWeight = 0.5f;
	}

	/// <summary>
	/// Has no values here: no caller reads one.
	/// </summary>
	public class UMADnaTutorial : UMADnaBase
	{
	}

	/// <summary>
	/// The avatar's data: its recipe and what changed since the last build.
	/// </summary>
	public class UMAData : MonoBehaviour
	{
		public class UMARecipe
		{
			public RaceData raceData;
			/// <summary>
			/// The character's parts by index; an empty entry is simply not built.
			/// </summary>
			public SlotData[] slotDataList = new SlotData[0];
			internal List<UMADnaBase> dnaValues = new List<UMADnaBase>();

			public void SetRace(RaceData raceData) { this.raceData = raceData; }

			public void AddDna(UMADnaBase dna) { dnaValues.Add(dna); }

			/// <summary>
			/// The recipe's DNA of this type, or null when it has none.
			/// </summary>
			public T GetDna<T>() where T : UMADnaBase { return dnaValues.OfType<T>().FirstOrDefault(); }
		}

		public UMARecipe umaRecipe = new UMARecipe();
		public UMAGeneratorBase umaGenerator;
		public bool isMeshDirty;
		public bool isTextureDirty;
		public bool isShapeDirty;
		internal bool built;

		/// <summary>
		/// Asks umaGenerator to build the avatar in its next Update.
		/// </summary>
		public void Dirty() { umaGenerator.AddDirty(this); }
	}

	public class UMADataEvent : UnityEvent<UMAData>
	{
	}

	/// <summary>
	/// Builds each avatar whose data was made dirty, in its own next Update, so changes made in one
	/// frame come together in one build.
	/// </summary>
	public class UMAGeneratorBase : MonoBehaviour
	{
		List<UMAData> dirtyList = new List<UMAData>();

		internal void AddDirty(UMAData umaData)
		{
			if (!dirtyList.Contains(umaData))
				dirtyList.Add(umaData);
		}

		void Update()
		{
			UMAData[] building = dirtyList.ToArray();
			dirtyList.Clear();
			foreach (UMAData umaData in building)
			{
				// An avatar destroyed before its turn is not built.
				if (umaData)
					Build(umaData);
			}
		}

		/// <summary>
		/// Gives the avatar an Animator with its controller and clears the dirty flags; the first
		/// build raises the avatar's CharacterCreated.
		/// </summary>
		void Build(UMAData umaData)
		{
			UMADynamicAvatar avatar = umaData.GetComponent<UMADynamicAvatar>();
			Animator animator = umaData.GetComponent<Animator>();
			if (animator == null)
				animator = umaData.gameObject.AddComponent<Animator>();
			animator.runtimeAnimatorController = avatar.animationController;
			umaData.isMeshDirty = false;
			umaData.isTextureDirty = false;
			umaData.isShapeDirty = false;
			if (umaData.built)
				return;
			umaData.built = true;
			if (avatar.CharacterCreated != null)
				avatar.CharacterCreated.Invoke(umaData);
		}
	}

	/// <summary>
	/// The character on its GameObject: holds its UMAData and has the generator build it.
	/// </summary>
	public class UMADynamicAvatar : MonoBehaviour
	{
		public UMAData umaData;
		public UMAContext context;
		public UMAGeneratorBase umaGenerator;
		public RuntimeAnimatorController animationController;
		public UMADataEvent CharacterCreated;

		/// <summary>
		/// Adds the UMAData with an empty recipe, and takes the scene's context and generator where
		/// none is set.
		/// </summary>
		public void Initialize()
		{
			if (umaData == null)
				umaData = gameObject.AddComponent<UMAData>();
			if (context == null)
				context = FindObjectOfType<UMAContext>();
			if (umaGenerator == null)
				umaGenerator = FindObjectOfType<UMAGeneratorBase>();
			umaData.umaGenerator = umaGenerator;
		}

		/// <summary>
		/// Rebuilds the whole avatar: mesh, textures and shape.
		/// </summary>
		public void UpdateNewRace()
		{
			umaData.isMeshDirty = true;
			umaData.isTextureDirty = true;
			umaData.isShapeDirty = true;
			umaData.Dirty();
		}

		/// <summary>
		/// Puts the recipe in place of the current one, made through the context's libraries, and
		/// has the avatar rebuilt.
		/// </summary>
		public void Load(UMARecipeBase recipe)
		{
			Initialize();
			umaData.umaRecipe = new UMAData.UMARecipe();
			recipe.Load(umaData.umaRecipe, context);
			UpdateNewRace();
		}
	}

	public abstract class UMARecipeBase : ScriptableObject
	{
		public abstract void Load(UMAData.UMARecipe umaRecipe, UMAContext context);
	}

	/// <summary>
	/// A recipe kept as JSON text: the race, the slots by index (null for an empty one) with their
	/// overlays and colours, and each DNA by its type's name with its values.
	/// </summary>
	public class UMATextRecipe : UMARecipeBase
	{
		public string recipeString;

		class RecipeText
		{
			public string race;
			public SlotText[] slots;
			public DnaText[] dna;
		}

		class SlotText
		{
			public string name;
			public OverlayText[] overlays;
		}

		class OverlayText
		{
			public string name;
			/// <summary>
			/// Red, green, blue and alpha.
			/// </summary>
			public float[] color;
		}

		class DnaText
		{
			public string type;
			public Dictionary<string, float> values;
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		static IEnumerable<FieldInfo> DnaFields(Type type)
		{
			return type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(field => field.FieldType == typeof(float));
		}

		/// <summary>
		/// Writes the recipe into recipeString; the context is not needed to write names.
		/// </summary>
		public void Save(UMAData.UMARecipe umaRecipe, UMAContext context)
		{
			RecipeText text = new RecipeText
			{
				race = umaRecipe.raceData.raceName,
				slots = umaRecipe.slotDataList.Select(slot => slot == null ? null : new SlotText
				{
					name = slot.slotName,
					overlays = slot.GetOverlayList().Select(overlay => new OverlayText
					{
						name = overlay.overlayName,
						color = new[] { overlay.color.r, overlay.color.g, overlay.color.b, overlay.color.a },
					}).ToArray(),
				}).ToArray(),
				dna = umaRecipe.dnaValues.Select(dna => new DnaText
				{
					type = dna.GetType().FullName,
					values = DnaFields(dna.GetType()).ToDictionary(field => field.Name, field => (float)field.GetValue(dna)),
				}).ToArray(),
			};
			recipeString = JsonSerializer.Serialize(text, options);
		}

		/// <summary>
		/// Fills the recipe from recipeString; a name that a library does not know, or an unknown DNA
		/// type, throws.
		/// </summary>
		public override void Load(UMAData.UMARecipe umaRecipe, UMAContext context)
		{
			RecipeText text = JsonSerializer.Deserialize<RecipeText>(recipeString, options);
			umaRecipe.SetRace(context.raceLibrary.GetRace(text.race));
			umaRecipe.slotDataList = new SlotData[text.slots.Length];
			for (int i = 0; i < text.slots.Length; i++)
			{
				if (text.slots[i] == null)
					continue;
				SlotData slot = context.slotLibrary.InstantiateSlot(text.slots[i].name);
				foreach (OverlayText overlay in text.slots[i].overlays)
				{
					Color color = new Color(overlay.color[0], overlay.color[1], overlay.color[2], overlay.color[3]);
					slot.AddOverlay(context.overlayLibrary.InstantiateOverlay(overlay.name, color));
				}
				umaRecipe.slotDataList[i] = slot;
			}
			foreach (DnaText dnaText in text.dna)
			{
				Type type = typeof(UMADnaBase).Assembly.GetType(dnaText.type, true);
				UMADnaBase dna = (UMADnaBase)Activator.CreateInstance(type);
				foreach (FieldInfo field in DnaFields(type))
				{
					float value;
					if (dnaText.values.TryGetValue(field.Name, out value))
						field.SetValue(dna, value);
				}
				umaRecipe.AddDna(dna);
			}
		}
	}
}
