/*
 * Builds and edits a UMA avatar. GenerateUMA either loads the recipe string held by Saver or
 * assembles a default male from slot and overlay libraries. The avatar's CharacterCreated event
 * then syncs the menu sliders to the DNA and starts a polling coroutine. Clothing, hat and
 * skin-tone methods rewrite entries of the recipe's slot array by index and flag the UMAData
 * dirty. Slider edits only timestamp a change; updateShape copies slider values into the DNA once
 * they have stayed still for valueUpdateRefreshRate seconds. InstantiateCharacter must run first,
 * to store the slider references read after generation.
 */
using UnityEngine;
using System.Collections;
using UMA;
using System.Collections.Generic;
using UnityEngine.UI;

public class CharacterCustomizer : MonoBehaviour {

    //used to decide when shape changes may be applied
    private bool characterReady = false;

    /// <summary>
    /// equipGunDummy reparents this Transform onto the hand bone. Its first child becomes the IK
    /// left-hand target, so it needs at least one child.
    /// </summary>
    public Transform gunDummy;
    public Transform characterPosition;
    public UMAGeneratorBase generator;
    /// <summary>
    /// When this is null, SetSlot, SetSkinTone and updateShapeAttrs call findLibraries, which
    /// refills the generator and all three libraries from the scene object.
    /// </summary>
    public SlotLibrary slotLibraray;
    public OverlayLibrary overlayLibrary;
    public RaceLibrary raceLibrary;
    public RuntimeAnimatorController animController;

    private UMADynamicAvatar umaDynamicAvatar;
    private UMAData umaData;
    private UMADnaHumanoid umaDna;
    private UMADnaTutorial umaTutorialDNA;


    /// <summary>
    /// These are indexes into the recipe's slot array. A freshly built character's array has
    /// numberOfSlots (20) entries, so each index must stay below 20. Two parts given the same
    /// number overwrite each other.
    /// </summary>
    [Header("Slot Numbers")]
    public int snEyes = 0;
    public int snInnerMouth = 1;
    public int snFace = 2;
    public int snTorso = 3;
    public int snHands = 4;
    public int snLegs = 5;
    public int snFeet = 6;
    public int snTee = 9;
    public int snHat = 7;
    private int numberOfSlots = 20;


    /// <summary>
    /// HALFSLEEVE keeps the bare tee torso and puts the top in a separate tee slot. FULLSLEEVE
    /// replaces the torso slot itself. NONE restores the full bare torso.
    /// </summary>
    public enum TopType
    {
        HALFSLEEVE,
        FULLSLEEVE,
        NONE
    }

    [Header("Default Slot Names")]
    public string sTorsoFull = "MaleTorso";
    public string sTorsoTee = "Torso Tee";

    [Header("Default Overlay Names")]
    public string ovTorso = "MaleBody01";
    /// <summary>
    /// SetSkinTone indexes this palette directly, and CreateMale takes entry 4 as the default.
    /// </summary>
    public Color[] skinTones;

    private Slider armWidth;
    private Slider forearmWidth;
    private Slider legSize;
    private Slider LowerMuscle;
    private Slider LowerWeight;
    private Slider Height;
    private Slider Waist;
    private Slider UpperMuscle;
    private Slider UpperWeight;


    //the mass of the character body
    private float mass;


    //clothing options
    [System.Serializable]
    public class ClothesTop
    {
        public string displayName;
        public string slotName;
        public TopType type;
        /// <summary>
        /// Only the first entry is used, as the overlay for the top's slot, so the array needs at
        /// least one name.
        /// </summary>
        public string[] textureNames;
    }

    /// <summary>
    /// SetTopClothing indexes this array directly, so an out-of-range index throws before anything
    /// changes.
    /// </summary>
    public ClothesTop[] clothesTops;

    //hat options
    [System.Serializable]
    public class Hat
    {
        public string displayName;
        public string slotName;
        public string[] textureNames;
    }

    /// <summary>
    /// Entry 0 stands for no hat: SetHat clears the hat slot for it, but still reads its
    /// displayName.
    /// </summary>
    public Hat[] hats;

    public GameObject topsListItem;
    public GameObject topsList;

    //recipe as a string
    private string SaveString;


    //bool whether values have changed
    private bool dnaChanged = false;
    //time since values have changed
    private float lastChangeTime;
    // the amount you have to wait after changing sliders before applying
    public float valueUpdateRefreshRate = 1f;


    //skin tone
    private Color tempSkinTone;
    //path to bone from root of character the gun dummy will be parented to 
    public string rightHandBoneName;


    //singleton
    public static CharacterCustomizer instance;
    //container for instantiated character
    private GameObject GO;


    /// <summary>
    /// The tone is stored as six hex digits and alpha is dropped, so HexToColor reads it back
    /// opaque. SetSkinTone does not call this, so the bare torsos built by SetTopClothing keep the
    /// previously stored tone until this runs.
    /// </summary>
    public void SaveSkinTone()
    {

        //save skin tone
        Saver.saveSkinTone(ColorToHex(tempSkinTone));
    }


    //saves the character recipe
    public void Save()
    {
       

        //save recipe
        UMATextRecipe utr = ScriptableObject.CreateInstance<UMATextRecipe>();
        // Serialisation goes through a temporary UMATextRecipe ScriptableObject, which is
        // destroyed once its string has been taken.
        utr.Save(umaDynamicAvatar.umaData.umaRecipe, umaDynamicAvatar.context);

        SaveString = utr.recipeString;
        Destroy(utr);

        //save as string  
        Saver.saveCharacterRecipe(SaveString);
    }


    //loads the saved character recipe
    public void Load()
    {
        SaveString = Saver.getCharacterRecipe();
        // This is the reverse of Save: a temporary UMATextRecipe carries the stored string into
        // the avatar. umaDynamicAvatar must already exist, so GenerateUMA creates it first.
        UMATextRecipe utr = ScriptableObject.CreateInstance<UMATextRecipe>();
        utr.recipeString = SaveString;
        umaDynamicAvatar.Load(utr);
        Destroy(utr);

    }


    public void SetTopClothing(int index)
    {
        // Each case puts a new slot instance on the torso index, and that slot starts without
        // overlays, so an overlay is added right after. The bare-body cases colour it with the
        // tone read from Saver, not tempSkinTone.
        ClothesTop clothesTop = clothesTops[index];

        switch (clothesTop.type)
        {
            case TopType.HALFSLEEVE:
                SetSlot(snTorso, sTorsoTee);
                // The saved tone is CreateMale's, or the one picked since.
                AddOverlay(snTorso, ovTorso, HexToColor(Saver.getSkinTone()));
                SetSlot(snTee, clothesTop.slotName);
                AddOverlay(snTee, clothesTop.textureNames[0]);
                break;

            case TopType.FULLSLEEVE:
                SetSlot(snTorso, clothesTop.slotName);
                AddOverlay(snTorso, clothesTop.textureNames[0]);
                // The tee slot is used only for half sleeves. Clearing it here stops an earlier
                // tee from staying on over the new top.
                RemoveSlot(snTee);
                break;
            case TopType.NONE:
                SetSlot(snTorso, sTorsoFull);
                AddOverlay(snTorso, ovTorso, HexToColor(Saver.getSkinTone()));
                RemoveSlot(snTee);
                break;
        }

        // Slots were replaced, so mesh, texture and shape are all flagged before Dirty() is
        // called.
        umaData.isMeshDirty = true;
        umaData.isTextureDirty = true;
        umaData.isShapeDirty = true;

        umaData.Dirty();

       print("Set cloth to " + clothesTop.displayName);

    }

    public void SetSkinTone(int index)
    {
        // This tone is kept pending and is written to Saver only when SaveSkinTone is called.
        tempSkinTone = skinTones[index];

        print("Selected skin tone : " + ColorToHex(tempSkinTone));

        if (slotLibraray == null)
        {
            findLibraries();
        }

        // Only overlays already on these four slots are recoloured, matched by name. No slot
        // changes, so only the texture flag is raised.
        ColorOverlay(snHands, "MaleBody01", skinTones[index]);
        ColorOverlay(snFace, "MaleHead02", skinTones[index]);
        ColorOverlay(snFeet, "MaleBody01", skinTones[index]);
        ColorOverlay(snTorso, "MaleBody01", skinTones[index]);

        umaData.isTextureDirty = true;
        umaData.Dirty();

    }

    public void SetHat(int index)
    {
        Hat hat = hats[index];
        // Index 0 nulls the slot instead of filling it. hats[0] is still read above, so the array
        // needs that entry.
        if (index == 0)
        {
            RemoveSlot(snHat);
        }
        else
        {
            SetSlot(snHat, hat.slotName);
            AddOverlay(snHat, hat.textureNames[0]);
        }
        umaData.isMeshDirty = true;
        umaData.isTextureDirty = true;
        umaData.isShapeDirty = true;
        umaData.Dirty();
        print("Set hat to " + hat.displayName);

    }



void Start()
{
    // Each Start overwrites the static reference, so instance points to the last customizer to
    // start.
    instance = this;

}

public void InstantiateCharacter(CharacterCustomizationMenu menu) {


        // These must be stored before GenerateUMA, because OnCharacterGenerated later writes to
        // the same sliders.
        armWidth = menu.armWidth;
        forearmWidth = menu.forearmWidth;
        legSize = menu.legSize;
        LowerMuscle = menu.LowerMuscle;
        LowerWeight = menu.LowerWeight;
        Height = menu.Height;
        Waist = menu.Waist;
        UpperMuscle = menu.UpperMuscle;
        UpperWeight = menu.UpperWeight;

        GenerateUMA(characterPosition);



}

public void DeleteCharacter()
{
    // Stopping by name only affects a loop started with the string overload, which is how
    // SetSlidersToDefault starts it.
    Destroy(GO);
    StopCoroutine("updateShape");


}

/// <summary>
/// Copies the DNA into the sliders so they start at the character's current shape; SetBodyMass does
/// the reverse copy.
/// </summary>
void SetSlidersToDefault()
{
    //initializes slider positions to current DNA positions
    armWidth.value = umaDna.armWidth;
    forearmWidth.value = umaDna.forearmWidth;
    legSize.value = umaDna.legsSize;
    LowerMuscle.value = umaDna.lowerMuscle;
    LowerWeight.value = umaDna.lowerWeight;
    Height.value = umaDna.height;
    Waist.value = umaDna.waist;
    UpperMuscle.value = umaDna.upperMuscle;
    UpperWeight.value = umaDna.upperWeight;

    // Starts the polling loop, in place of any loop started before.
    StopCoroutine("updateShape");
    StartCoroutine("updateShape");
}

void SetBodyMass()
{
    print("umaarmwidth= " + umaDna.armWidth + " myvalue= " + armWidth.value);

    // Copies every slider back into the humanoid DNA. Only updateShape calls this, and only after
    // the wait has passed.
    umaDna.armWidth = armWidth.value;
    umaDna.forearmWidth = forearmWidth.value;
    umaDna.legsSize = legSize.value;
    umaDna.lowerMuscle = LowerMuscle.value;
    umaDna.lowerWeight = LowerWeight.value;
    umaDna.height = Height.value;
    umaDna.waist = Waist.value;
    umaDna.upperMuscle = UpperMuscle.value;
    umaDna.upperWeight = UpperWeight.value;

}

    /// <summary>
    /// Slider edits land here. Nothing is rebuilt yet: the method only records that a change
    /// happened and when, and updateShape applies it later. Edits made before characterReady is set
    /// are dropped.
    /// </summary>
    public void updateShapeAttrs() {
        if(slotLibraray == null)
        {
            findLibraries();
        }

        if (!characterReady) return;
        dnaChanged = true;
        lastChangeTime = Time.time;
    }

    IEnumerator updateShape()
    {
        while (true)
        {

            // With valueUpdateRefreshRate 1 and edits at t=10.0 and t=10.5, lastChangeTime ends at
            // 10.5. Both edits are then applied together on the first frame after t=11.5.
            if (dnaChanged && (Time.time > lastChangeTime + valueUpdateRefreshRate))
            {
                SetBodyMass();

                //set uma as dirty to changes take effect
                umaData.isShapeDirty = true;
                // Only the shape flag is raised, since this step changes DNA values and leaves
                // slots and overlays alone.
                umaData.Dirty();
                
                dnaChanged = false;
            }
            // The loop yields every frame, so the check runs once per frame until DeleteCharacter
            // or another SetSlidersToDefault stops it.
            yield return null;
        }
    }


    public void GenerateUMA(Transform parent)
    {

        // The container sits at the parent's origin with no rotation, and DeleteCharacter destroys
        // it.
        GO = new GameObject("MyUMA");
        GO.transform.parent = parent;
        GO.transform.localPosition = Vector3.zero;
        GO.transform.localRotation = Quaternion.identity;
        //add the necessary components
        umaDynamicAvatar = GO.AddComponent<UMADynamicAvatar>();
        umaDynamicAvatar.animationController = animController;
        //wait for character to create to update mass
        umaDynamicAvatar.CharacterCreated = new UMADataEvent();
        // The listener is attached before either build path starts.
        umaDynamicAvatar.CharacterCreated.AddListener(delegate (UMAData data)
        {
            print("Character created");
            OnCharacterGenerated(GO);
        });


        // A non-empty stored recipe is loaded as it is, and its humanoid DNA is taken from it.
        // Otherwise a default character is assembled from scratch.
        if (Saver.getCharacterRecipe() != string.Empty)
        {
            Load();
            umaData = umaDynamicAvatar.umaData;
            umaDna = umaData.umaRecipe.GetDna<UMADnaHumanoid>();

        }
        else
        {
            // umaData is read only after Initialize, and SetSlot, AddOverlay and CreateMale all
            // write through that field.
            umaDynamicAvatar.Initialize();

            umaData = umaDynamicAvatar.umaData;
            umaDynamicAvatar.umaGenerator = generator;
            umaData.umaGenerator = generator;
            // The array has a fixed size of numberOfSlots, and unused indexes stay null.
            umaData.umaRecipe.slotDataList = new SlotData[numberOfSlots];


            umaDna = new UMADnaHumanoid();
            umaTutorialDNA = new UMADnaTutorial();

            // Both DNA objects go into the recipe; umaDna is the one the sliders drive.
            umaData.umaRecipe.AddDna(umaDna);
            umaData.umaRecipe.AddDna(umaTutorialDNA);

            CreateMale();

            umaDynamicAvatar.UpdateNewRace();
        }

    }

    void OnCharacterGenerated(GameObject generated)
    {
        // Root motion is turned off on the generated Animator, so animation cannot move the
        // character from its placed position.
        generated.GetComponent<Animator>().applyRootMotion = false;

        SetSlidersToDefault();

        // This is set only after the sliders are synced. Any change events raised by writing their
        // values, if routed to updateShapeAttrs, are therefore dropped instead of queued as an
        // edit.
        characterReady = true;
    }

    private void equipGunDummy(GameObject character)
    {
        //set transform to right hand
        gunDummy.parent = Helper.FindInChildren(character, rightHandBoneName).transform;

        IKControl ikControl = character.AddComponent<IKControl>();

        ikControl.leftHandObj = gunDummy.GetChild(0);

        ikControl.enabled = true;
    }

    void CreateMale()
    {
        UMAData.UMARecipe umaRecipe = umaDynamicAvatar.umaData.umaRecipe;
        // Starts from the HumanMale race; the slot array is then filled below by index.
        umaRecipe.SetRace(raceLibrary.GetRace("HumanMale"));

        // Index 4 must exist in skinTones, or creating a character throws. It counts as saved
        // until another tone is picked.
        tempSkinTone = skinTones[4];
        SaveSkinTone();

        #region clothing

        //face
        umaData.umaRecipe.slotDataList[snEyes] = slotLibraray.InstantiateSlot("MaleEyes");
        umaData.umaRecipe.slotDataList[snEyes].AddOverlay(overlayLibrary.InstantiateOverlay("EyeOverlay"));

        umaData.umaRecipe.slotDataList[snFace] = slotLibraray.InstantiateSlot("MaleFace");
        umaData.umaRecipe.slotDataList[snFace].AddOverlay(overlayLibrary.InstantiateOverlay("MaleHead02", tempSkinTone));

        //torso and hands
        umaData.umaRecipe.slotDataList[snTorso] = slotLibraray.InstantiateSlot(sTorsoFull);
        umaData.umaRecipe.slotDataList[snTorso].AddOverlay(overlayLibrary.InstantiateOverlay("MaleBody01", tempSkinTone));

        umaData.umaRecipe.slotDataList[snHands] = slotLibraray.InstantiateSlot("MaleHands");
        umaData.umaRecipe.slotDataList[snHands].AddOverlay(overlayLibrary.InstantiateOverlay("MaleBody01", tempSkinTone));

        umaData.umaRecipe.slotDataList[snLegs] = slotLibraray.InstantiateSlot("MaleLegs");
        umaData.umaRecipe.slotDataList[snLegs].AddOverlay(overlayLibrary.InstantiateOverlay("MaleBody01", tempSkinTone));

        umaData.umaRecipe.slotDataList[snFeet] = slotLibraray.InstantiateSlot("MaleFeet");
        umaData.umaRecipe.slotDataList[snFeet].AddOverlay(overlayLibrary.InstantiateOverlay("MaleBody01", tempSkinTone));


        //starting hat
        SetSlot(snHat, "HatRedBlack");
        AddOverlay(snHat, "HatRedBlack");

        //start with pants
        SetSlot(snLegs, "Pants");
        AddOverlay(snLegs, "Pants Brown");
        #endregion
    }


    /// <summary>
    /// Appends to the overlays the slot already has, so the slot at that index must be non-null.
    /// </summary>
    private void AddOverlay(int slot, string overlayName)
    {
        umaData.umaRecipe.slotDataList[slot].AddOverlay(overlayLibrary.InstantiateOverlay(overlayName));
    }

    private void AddOverlay(int slot, string overlayName, Color color)
    {
        umaData.umaRecipe.slotDataList[slot].AddOverlay(overlayLibrary.InstantiateOverlay(overlayName, color));
    }

    /// <summary>
    /// Gives slotNumber the overlay list read from slotToLink; both slots must be non-null.
    /// </summary>
    private void LinkOverlay(int slotNumber, int slotToLink)
    {
        umaData.umaRecipe.slotDataList[slotNumber].SetOverlayList(umaData.umaRecipe.slotDataList[slotToLink].GetOverlayList());
    }

    private void RemoveOverlay(int slotNumber, string overlayName)
    {
        umaData.umaRecipe.slotDataList[slotNumber].RemoveOverlay(overlayName);
    }

    /// <summary>
    /// Recolours the overlay matched by name inside the slot instead of adding a new one.
    /// </summary>
    private void ColorOverlay(int slotNumber, string overlayName, Color color)
    {
        umaData.umaRecipe.slotDataList[slotNumber].SetOverlayColor(color, overlayName);
    }

    /// <summary>
    /// Replaces the slot object at that index and drops its overlays, so callers add overlays
    /// afterwards.
    /// </summary>
    private void SetSlot(int slotnumber, string SlotName)
    {

        if (slotLibraray == null)
        {
            findLibraries();
        }

        umaData.umaRecipe.slotDataList[slotnumber] = slotLibraray.InstantiateSlot(SlotName);
    }

    private void findLibraries()
    {
        // If no object carries the sceneumamaker tag, the lookup returns null and GetComponent
        // throws a NullReferenceException.
        UMAMakerLegacy umaMaker = GameObject.FindGameObjectWithTag("sceneumamaker").GetComponent<UMAMakerLegacy>();

        generator = umaMaker.generator;
        slotLibraray = umaMaker.slotLibraray;
        overlayLibrary = umaMaker.overlayLibrary;
        raceLibrary = umaMaker.raceLibrary;

    }

    private void RemoveSlot(int slotNumber)
    {
        // After this, an overlay can be added at this index only once SetSlot has filled it again.
        umaData.umaRecipe.slotDataList[slotNumber] = null;

    }


    string ColorToHex(Color32 color)
    {
        // The colour arrives as a Color32. A tone of (255,128,0) becomes "FF8000", and alpha is
        // not written.
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
        return hex;
    }

    Color HexToColor(string hex)
    {
        // Three two-digit hex pairs are read, so hex needs at least six characters: "FF8000" gives
        // (255,128,0) with alpha fixed at 255. Shorter or non-hex text throws.
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }


}
