/*
 * Wraps an imported model or image GameObject in a Root → Container → Positioner hierarchy and
 * keeps what is needed to render, animate, collide and resize it. The constructor picks the
 * wrapping by file extension, splits multi-material FBX meshes, gathers renderers, animations and
 * locators, sets up EfaRootComponent materials and caches renderer bounds. Those cached bounds
 * (_RendererBounds) feed the collider sizing, the spot grid and the bounds getter, so they need
 * recomputing after the model changes. Rug and wall-sticker objects also get generated quad meshes
 * and a grid of Spot_ transforms, both owned here and released in UnLoad.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ElvoriaGameObject
{
    /// <summary>
    /// Shaders are looked up once by name when the class is first used; Shader.Find returns null if
    /// the named shader is not included in the build.
    /// </summary>
    public readonly static Shader DefaultShader = Shader.Find("Legacy Shaders/Diffuse");
    public readonly static Shader TransparentShader = Shader.Find("Unlit/Transparent");
    public readonly static Shader TransparentCutoutShader = Shader.Find("Unlit/Transparent Cutout");
    /// <summary>
    /// Wall stickers and rugs look up the same shader name as TransparentShader, so the reference
    /// comparisons in GetTextureShader cannot tell these three apart.
    /// </summary>
    public readonly static Shader WallStickerShader = Shader.Find("Unlit/Transparent");
    public readonly static Shader RugShader = Shader.Find("Unlit/Transparent");
    /// <summary>
    /// Built lazily from the names Enum.GetNames returns for ElvoriaGameObjectTag, then reused on
    /// every later read.
    /// </summary>
    static List<string> _TagList;
    public static List<string> TagList
    {
        get
        {
            if (_TagList == null)
            {
                _TagList = new List<string>();
                foreach (var item in Enum.GetNames(typeof(ElvoriaGameObjectTag)))
                {
                    _TagList.Add(item);
                }
            }
            return _TagList;
        }
    }
    
    static List<string> _CreateMeshTagList;
    public static List<string> CreateMeshTagList
    {
        get
        {
            // Holds the two tags for which CreateMesh builds a quad; with any other tag the new
            // mesh stays empty.
            if (_CreateMeshTagList == null)
            {
                _CreateMeshTagList = new List<string>();
                _CreateMeshTagList.Add(ElvoriaGameObjectTag.rug.ToString());
                _CreateMeshTagList.Add(ElvoriaGameObjectTag.wallstickers.ToString());
            }
            return _CreateMeshTagList;
        }
    }

    /// <summary>
    /// Written only by OnStateChanged and read back through the State property.
    /// </summary>
    State _State;

    /// <summary>
    /// Its Extension selects the wrapping branch in the constructor; when no info is passed, a
    /// PathInfo built from an empty path is used.
    /// </summary>
    public PathInfo OrginalPathInfo;

    /// <summary>
    /// Root is the outermost object, the one moved by CreateMesh and destroyed by UnLoad; Container
    /// is always its child and Positioner always Container's child, but which imported object fills
    /// each slot depends on the file type.
    /// </summary>
    public GameObject Root;
    public GameObject Container;
    public GameObject Positioner;
    /// <summary>
    /// Collected once in the constructor after FBX submesh splitting; SetTexture works only on
    /// these renderers.
    /// </summary>
    public MeshRenderer[] MeshRendererAry;
    /// <summary>
    /// All transforms whose names contain Loc, sorted by name.
    /// </summary>
    public List<GameObject> LocatorList;
    public List<GameObject> LocatorPointList;
    public FileType FileType = FileType.UNKNOWN;
    public BoxCollider TouchCollider;

    //Animation
    public Animation[] AnimationList;
    /// <summary>
    /// Maps each Animation to the live states it held at construction; PlayAnimation and
    /// ResetAnimation walk these lists rather than the Animation itself.
    /// </summary>
    public Dictionary<Animation, List<AnimationState>> AnimationNameList;

    //ExtraData
    ExtraData _ExtraData;

    //EFA
    public EfaRootComponent EfaRootComponent;

    //DynamicFrame
    public Material DefaultMaterial;

    VoxelBusters.RuntimeSerialization.UIDSystem _UID;

    /// <summary>
    /// Renderer bounds in world units with the center made relative to Root's position; refreshed
    /// by CalculateRenderBounds.
    /// </summary>
    Bounds _RendererBounds;

    /// <summary>
    /// Occupancy grid indexed [z, x], two cells larger than the snapped footprint on each axis so a
    /// one-cell border ring surrounds it.
    /// </summary>
    bool[,] generatedSpots;
    /// <summary>
    /// Spot_ transforms currently under Root, replaced as a whole by FillGeneratedSpots and
    /// CreateSpots.
    /// </summary>
    List<Transform> spotList = new List<Transform>();
    /// <summary>
    /// Meshes created by CreateMesh; this class destroys them when they are replaced and in UnLoad.
    /// </summary>
    List<Mesh> tempMeshes = new List<Mesh>();

    /// <summary>
    /// Order matters: Root must be assigned before InitEfaRootComponent, which reads Tag through
    /// ExtraData on Root, and before the UID and bounds steps.
    /// </summary>
    public ElvoriaGameObject(GameObject obj, PathInfo info = null)
    {
        if (info == null)
        {
            info = new PathInfo(string.Empty);
        }
        OrginalPathInfo = info;

        // AnimationData components are collected before any restructuring, so the FBX branch still
        // reaches the originals.
        var aniData = obj.GetComponentsInChildren<AnimationData>();
        var type = OrginalPathInfo.Extension;

        switch (type)
        {
            // FBX: obj is re-parented under a new object named after it, which becomes Root; obj
            // becomes Container and is turned 180 degrees about Y, and its first child becomes
            // Positioner.
            case "fbx":
                FileType = FileType.FBX;

                GameObject goParent = new GameObject(obj.name);
                obj.transform.parent = goParent.transform;
                goParent.transform.localPosition = Vector3.zero;

                //Default EFA
                Container = obj;
                Container.transform.Rotate(Vector3.up * 180f);

                //FBX Meterial Separation START
                if (obj.transform.GetChild(0) != null)
                {
                    // Only the direct children of the first child are inspected; deeper meshes are
                    // not split. childCount is read before the loop, so group objects appended
                    // below are not revisited.
                    int childCount = obj.transform.GetChild(0).childCount;
                    List<int> removeList = new List<int>();

                    for (int i = 0; i < childCount; i++)
                    {
                        var child = obj.transform.GetChild(0).GetChild(i);
                        if (child != null)
                        {
                            var meshFilter = child.GetComponent<MeshFilter>();
                            var meshRendere = child.GetComponent<MeshRenderer>();
                            if (meshFilter != null && meshRendere != null)
                            {
                                var mesh = meshFilter.mesh;
                                if (mesh != null)
                                {
                                    var subMeshCount = mesh.subMeshCount;
                                    // A mesh with several submeshes is replaced by a new group
                                    // object holding one child per submesh, each with its own
                                    // MeshFilter and the matching material, so every material ends
                                    // up on its own renderer. A mesh named Chair with 3 submeshes
                                    // gives the group Chair with children Chair.0, Chair.1 and
                                    // Chair.2.
                                    if (subMeshCount > 1)
                                    {
                                        var goItem = new GameObject();
                                        goItem.name = mesh.name;
                                        goItem.transform.parent = obj.transform.GetChild(0);
                                        goItem.transform.localRotation = new Quaternion(0, 0, 0, 0);
                                        for (int subCnt = 0; subCnt < subMeshCount; subCnt++)
                                        {
                                            var newGo = new GameObject();
                                            var submesh = mesh.GetSubmesh(subCnt);
                                            submesh.name = mesh.name + "." + subCnt;
                                            newGo.name = submesh.name;

                                            var newMeshFilter = newGo.AddComponent<MeshFilter>();
                                            newMeshFilter.mesh = submesh;
                                            var newMeshRendere = newGo.AddComponent<MeshRenderer>();
                                            newMeshRendere.material = meshRendere.materials[subCnt];
                                            newMeshRendere.sharedMaterial = meshRendere.materials[subCnt];

                                            newGo.transform.parent = goItem.transform;
                                            newGo.transform.localRotation = new Quaternion(0, 0, 0, 0);
                                        }

                                        // The original child is only recorded here; removing it
                                        // inside the loop would shift the child indices still
                                        // being read.
                                        if (!removeList.Contains(i))
                                        {
                                            removeList.Add(i);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The recorded indices are ascending, so walking backwards removes the highest
                    // first; each unparented child leaves the list at once and would otherwise
                    // shift the indices still pending. Detaching before Destroy keeps it out of
                    // the hierarchy for the rest of the constructor, since Destroy only takes
                    // effect later in the frame.
                    for (int i = removeList.Count - 1; i >= 0; i--)
                    {
                        var child = obj.transform.GetChild(0).GetChild(removeList.ElementAt(i));
                        child.parent = null;
                        UnityEngine.Object.Destroy(child.gameObject);
                    }
                }
                //FBX Meterial Separation END

                //Locator Rotation Fix - Sketchup자체에서는 Axis D가 3dsmax와 Y, Z축이 반대임.
                var trans = obj.GetComponentsInChildren<Transform>();
                // Every transform whose name marks it as a locator is turned by -90 degrees about
                // both Y and Z.
                foreach (var item in trans)
                {
                    if (IsLocator(item))
                    {
                        item.Rotate(new Vector3(0, -1, -1) * 90);
                    }

                }

                Positioner = obj.transform.GetChild(0).gameObject;
                Root = goParent;
                var hasAnimation = false;
                // Each imported Animation is set not to start on its own, and its AnimationData
                // records the clip name.
                foreach (var ani in aniData)
                {
                    Animation tempAni = ani.GetComponent<Animation>();
                    if (tempAni != null)
                    {
                        if (!hasAnimation)
                        {
                            hasAnimation = true;
                        }

                        tempAni.playAutomatically = false;
                        ani.AnimationName = tempAni.clip.name;
                       

                    }
                    
                }

                // When any animation was found, a single AnimationData on Root is filled by
                // CopyFrom from the first one, and all the original AnimationData components are
                // removed at once.
                if (hasAnimation)
                {
                    var myAni = Root.AddComponent<AnimationData>();
                    myAni.CopyFrom(aniData[0]);
                    foreach (var ani in aniData)
                    {
                        GameObject.DestroyImmediate(ani);
                    }
                }
                break;
            // FGO files already carry the three-level hierarchy, so each level is read as the
            // first child of the one above, and each AnimationData is converted with ToAnimation.
            case "fgo":
                FileType = FileType.FGO;
                Root = obj;
                Container = Root.transform.GetChild(0).gameObject;
                Positioner = Container.transform.GetChild(0).gameObject;

                foreach (var aniInfo in aniData)
                    aniInfo.ToAnimation();
                break;
            // JPG and PNG both map to FileType.PNG; the image object is wrapped in two new objects
            // named after it, giving Root → Container → obj as Positioner.
            case "jpg":
            case "png":
                FileType = FileType.PNG;
                {
                    var goCont = new GameObject(obj.name);
                    var goRoot = new GameObject(obj.name);
                    obj.transform.parent = goRoot.transform;
                    goRoot.transform.parent = goCont.transform;
                    Container = goRoot;
                    Positioner = obj;
                    Root = goCont;
                }
                break;
            // Unknown extensions get the same two-wrapper layout as images, and their
            // AnimationData are converted as for FGO.
            default:
                FileType = FileType.UNKNOWN;
                {
                    GameObject goCont = new GameObject(obj.name);
                    GameObject goRoot = new GameObject(obj.name);
                    obj.transform.parent = goRoot.transform;
                    goRoot.transform.parent = goCont.transform;
                    Container = goRoot;
                    Positioner = obj;
                    Root = goCont;

                    foreach (var aniInfo in aniData)
                        aniInfo.ToAnimation();
                }
                break;
        }

        // Shadows are switched off on every renderer found under obj, including the renderers made
        // by the submesh split.
        MeshRendererAry = obj.GetComponentsInChildren<MeshRenderer>();

        foreach (var render in MeshRendererAry)
        {
            render.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            render.receiveShadows = false;
        }

        // Each Animation's states are captured now; ResetAnimation then leaves every state rewound
        // at speed 0, so nothing plays until PlayAnimation.
        AnimationList = obj.GetComponentsInChildren<Animation>();
        AnimationNameList = new Dictionary<Animation, List<AnimationState>>();
        foreach (var ani in AnimationList)
        {
            AnimationNameList.Add(ani, new List<AnimationState>());
            foreach (AnimationState state in ani)
            {
                // An AnimationState converts to false when it no longer refers to a live state, so
                // such entries are skipped.
                if (state)
                    AnimationNameList[ani].Add(state);
            }
        }
        ResetAnimation();

        LocatorList = new List<GameObject>();

        var all = obj.GetComponentsInChildren<Transform>();
        foreach (var item in all)
        {
            if (IsLocator(item))
            {
                LocatorList.Add(item.gameObject);
            }
        }

        // Sorting by name makes locator order independent of hierarchy order: Loc_02 found before
        // Loc_01 still ends up second.
        LocatorList = LocatorList.OrderBy(x => x.name).ToList();

        LocatorPointList = new List<GameObject>();

        InitEfaRootComponent();

        // An existing UIDSystem on Root is reused, otherwise one is added, and its ids are
        // refreshed after all the restructuring above.
        _UID = Root.GetComponent<VoxelBusters.RuntimeSerialization.UIDSystem>();
        if (_UID == null)
            _UID = Root.AddComponent<VoxelBusters.RuntimeSerialization.UIDSystem>();

        _UID.UpdateUIDs();

        Root.transform.localPosition = Vector3.zero;

       


        CalculateRenderBounds();
    }

    public State State
    {
        get { return GetState(); }
    }

    /// <summary>
    /// Never returns null: the first ExtraData anywhere in Root's hierarchy is cached, or one is
    /// added to Root when none exists.
    /// </summary>
    public ExtraData ExtraData
    {
        get
        {
            if (_ExtraData != null) return _ExtraData;

            _ExtraData = Root.GetComponentInChildren<ExtraData>();

            return _ExtraData != null ? _ExtraData : _ExtraData = Root.AddComponent<ExtraData>();
        }
    }

    /// <summary>
    /// Reading Tag goes through ExtraData, so it can add an ExtraData component to Root as a side
    /// effect.
    /// </summary>
    public ElvoriaGameObjectTag Tag
    {
        get
        {
            return ExtraData != null ? ExtraData.Tag : ElvoriaGameObjectTag.none;
        }
        set
        {
            UnityEngine.Debug.Log("Tag: " + value);

            ExtraData.Tag = value;
        }
    }

    /// <summary>
    /// Read by InitEfaRootComponent and GetTextureShader, where it overrides every other shader
    /// choice.
    /// </summary>
    public bool IsTransparentCutout
    {
        get
        {
            return ExtraData != null && ExtraData.IsTransparentCutout;
        }
        set
        {
            UnityEngine.Debug.Log("IsTransparentCutout: " + value);
            ExtraData.IsTransparentCutout = value;

        }
    }

    /// <summary>
    /// Renames all three hierarchy levels together; the getter reads only Root.
    /// </summary>
    public string Name
    {
        get
        {
            return Root.name;
        }
        set
        {
            Root.name = value;
            Positioner.name = value;
            Container.name = value;
        }
    }

    /// <summary>
    /// Picks one shader for the shared DefaultMaterial, with later checks winning: cutout beats
    /// rug, rug beats wall sticker, wall sticker beats the diffuse default. It then registers each
    /// texture found under Root with EfaRootComponent and gives each renderer a MaterialComponent
    /// pointing at it.
    /// </summary>
    void InitEfaRootComponent()
    {
        EfaRootComponent = Root.GetComponent<EfaRootComponent>();

        Shader defaultShader = DefaultShader;

        if (this.Tag == ElvoriaGameObjectTag.wallstickers)
        {
            defaultShader = WallStickerShader;
        }

        if(this.Tag == ElvoriaGameObjectTag.rug)
        {
            defaultShader = RugShader;
        }

        if (IsTransparentCutout)
        {
            defaultShader = TransparentCutoutShader;

        }

        DefaultMaterial = new Material(defaultShader);
        DefaultMaterial.name = Root.name;

        if(EfaRootComponent == null)
            EfaRootComponent = Root.AddComponent<EfaRootComponent>();

        EfaRootComponent.CleanUpOnDestroy = false; //We should implement it by ourselves

        // The true argument includes inactive renderers, unlike MeshRendererAry.
        var meshRenderers = EfaRootComponent.GetComponentsInChildren<MeshRenderer>(true);
        foreach (var renderer in meshRenderers)
        {
            foreach (var m in renderer.sharedMaterials)
            {
                var tex2D = (Texture2D)m.mainTexture;
                if (tex2D != null)
                {
                    // Everything after the first dot is dropped, so wood.png becomes wood, and the
                    // material takes the same name, which the _alpha and _glass check below then
                    // reads.
                    tex2D.name = tex2D.name.Split('.')[0];
                    m.name = tex2D.name;

                    // DefaultMaterial takes the first texture met across all renderers, so every
                    // renderer switched to it below shows that one texture.
                    if(DefaultMaterial.mainTexture == null)
                        DefaultMaterial.mainTexture = tex2D;

                    // Textures are deduplicated by their stripped name, not by reference.
                    if (EfaRootComponent.Textures.Where(x => x.name == tex2D.name).Count() == 0)
                    {
                        EfaRootComponent.Textures.Add(tex2D);
                    }

                    
                    // forceUpdate defaults to true here, so name and tag rules decide the shader
                    // even when a matching material already exists.
                    m.shader = GetTextureShader(tex2D.name);
                }
            }

            var matComponent = renderer.gameObject.GetComponent<MaterialComponent>();
            if (matComponent == null)
            {
                matComponent = renderer.gameObject.AddComponent<MaterialComponent>();
            }
            matComponent.MaterialName = Root.name;
            matComponent.EfaComponent = EfaRootComponent;

            // Renderers whose first material is named with _alpha or _glass keep it, so their
            // transparency stays; every other renderer is switched to the shared DefaultMaterial.
            if (!renderer.sharedMaterial.name.Contains("_alpha") && !renderer.sharedMaterial.name.Contains("_glass"))
            {
                renderer.material = DefaultMaterial;
                matComponent.Material = DefaultMaterial;
            }
            else
            {
                matComponent.Material = renderer.sharedMaterial;
            }
            

            

            
        }
    }

    /// <summary>
    /// Case-sensitive substring match: Loc_01 and TopLocator count, loc_01 does not.
    /// </summary>
    public bool IsLocator(Transform tran)
    {
        if (tran.name.Contains("Loc"))
            return true;

        return false;
    }

    public bool HasAnimation
    {
        get
        {
            if (AnimationList != null && AnimationList.Length > 0)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Each recorded state restarts from time 0 at normal speed; does nothing when no Animation was
    /// found.
    /// </summary>
    public void PlayAnimation()
    {
        if (!HasAnimation)
            return;

        foreach (var ani in AnimationList)
        {
            foreach (var state in AnimationNameList[ani])
            {
                state.normalizedTime = 0f;
                state.speed = 1f;

                var ret = ani.Play(state.name);
            }
        }
    }
    /// <summary>
    /// Holds every recorded state at its first frame: time 0, speed 0, then a rewind.
    /// </summary>
    public void ResetAnimation()
    {
        if (!HasAnimation)
            return;

        foreach (var ani in AnimationList)
        {
            foreach (var state in AnimationNameList[ani])
            {
                state.normalizedTime = 0f;
                state.speed = 0f;
                ani.Rewind(state.name);
            }
        }

    }

    /// <summary>
    /// Skips renderers whose material name contains _alpha or _glass, so transparent parts keep
    /// their own texture.
    /// </summary>
    public void SetTexture(Texture2D tex)
    {
        foreach (var rendererItem in MeshRendererAry)
        {
            if (!rendererItem.material.name.Contains("_alpha") && !rendererItem.material.name.Contains("_glass"))
            {
                rendererItem.material.mainTexture = tex;
            }
        }
    }

    public void DestroyLocatorPoints()
    {
        foreach (var item in LocatorPointList)
        {
            MonoBehaviour.DestroyImmediate(item);
        }
    }

    State GetState()
    {
        return _State;
    }

    public void OnSaveFinish(bool succeed)
    {

    }

    public void OnStateChanged(State state)
    {
        _State = state;
    }

    public void UpdateUID()
    {
        _UID.UpdateUIDs();
    }

    /// <summary>
    /// Releases what this instance owns: mesh references in EfaRootComponent's MeshFilters are
    /// cleared, meshes made by CreateMesh are destroyed, and Root with its whole hierarchy is
    /// destroyed at once. Root is null afterwards, so members that use Root must not be called
    /// again.
    /// </summary>
    public void UnLoad()
    {
        if (EfaRootComponent != null && EfaRootComponent.MeshFilters != null)
        {
            foreach (var meshFilter in EfaRootComponent.MeshFilters)
            {
                meshFilter.sharedMesh = null;
            }
        }

        foreach (var mesh in tempMeshes)
        {
            UnityEngine.Object.Destroy(mesh);
        }
        tempMeshes.Clear();

        MonoBehaviour.DestroyImmediate(Root);
        Root = null;
    }

    /// <summary>
    /// Rebuilds EfaRootComponent.Materials from scratch: DefaultMaterial first, then one new
    /// material per stored texture, named by the stripped texture name and given the shader
    /// GetTextureShader picks. That call reads Materials while it holds only DefaultMaterial and
    /// the materials already made in this loop.
    /// </summary>
    public void RecreateTextureMaterial()
    {
        EfaRootComponent.Materials = new List<Material>();
        EfaRootComponent.Materials.Add(DefaultMaterial);

        foreach (Texture2D tex2D in EfaRootComponent.Textures)
        {
            tex2D.name = tex2D.name.Split('.')[0];

            var shader = GetTextureShader(tex2D.name);

            var mat = new Material(shader);
            mat.name = tex2D.name;

            mat.mainTexture = tex2D;
            EfaRootComponent.Materials.Add(mat);
        }

        // The component arrays are re-read from the hierarchy, inactive objects included, before
        // ApplySkinBind runs on them.
        EfaRootComponent.SkinBindComponents = EfaRootComponent.GetComponentsInChildren<SkinBindComponent>(true);
        EfaRootComponent.MorphComponents = EfaRootComponent.GetComponentsInChildren<MorphComponent>(true);
        EfaRootComponent.MaterialComponents = EfaRootComponent.GetComponentsInChildren<MaterialComponent>(true);
        EfaRootComponent.MeshFilters = EfaRootComponent.GetComponentsInChildren<MeshFilter>(true);
        EfaRootComponent.MeshRenderers = EfaRootComponent.GetComponentsInChildren<MeshRenderer>(true);
        EfaRootComponent.SkinnedMeshRenderers = EfaRootComponent.GetComponentsInChildren<SkinnedMeshRenderer>(true);

        EfaRootComponent.ApplySkinBind();
    }

    /// <summary>
    /// Starts from the diffuse default. If a material in EfaRootComponent.Materials uses a texture
    /// of this name and has the transparent or cutout shader, or the object is marked cutout, that
    /// shader is kept. With forceUpdate true, or when nothing was kept, name and tag rules run in
    /// order, each later match overriding: _alpha, _glass or _opacity in the name in any case gives
    /// transparent, then wall sticker, then rug, then the cutout flag.
    /// </summary>
    public Shader GetTextureShader(string texName, bool forceUpdate = true)
    {
        Shader shader = DefaultShader;
        bool isSet = false;
        if ( EfaRootComponent != null)
        {
            // Only the first material whose texture name matches is consulted.
            var existMat = EfaRootComponent.Materials.Where(x => x.mainTexture.name == texName).FirstOrDefault();
            if (existMat != null)
            {
                isSet = true;
                if (existMat.shader == TransparentShader)
                {
                    shader = TransparentShader;
                }
                else if (existMat.shader == TransparentCutoutShader)
                {
                    shader = TransparentCutoutShader;
                }
                else if (IsTransparentCutout)
                {
                    shader = TransparentCutoutShader;
                }
                else
                {
                    isSet = false;
                }
            }
        }

        // Example: for Window_Glass with no tag and no cutout flag, the lowered name contains
        // _glass, so TransparentShader is returned.
        if (forceUpdate || !isSet)
        {
            var name = texName.ToLower();
            if (name.Contains("_alpha") || name.Contains("_glass") || name.Contains("_opacity"))
            {
                shader = TransparentShader;
            }

            if (this.Tag == ElvoriaGameObjectTag.wallstickers)
            {
                shader = WallStickerShader;
            }

            if(this.Tag == ElvoriaGameObjectTag.rug)
            {
                shader = RugShader;
            }

            if (IsTransparentCutout)
            {
                shader = TransparentCutoutShader;
            }
        }


        return shader;
    }

    /// <summary>
    /// Removes helper components from the whole Root hierarchy: UID systems, UniFBXTexture2D,
    /// AnimationData and ExtraData.
    /// </summary>
    public void RemoveUnnecessaryComponents()
    {
        var uidList = Root.GetComponentsInChildren<VoxelBusters.RuntimeSerialization.UIDSystem>();
        foreach (var uid in uidList)
        {
            MonoBehaviour.DestroyImmediate(uid);
        }

        var texList = Root.GetComponentsInChildren<UniFBXTexture2D>();
        foreach (var tex in texList)
        {
            MonoBehaviour.DestroyImmediate(tex);
        }

        var aniList = Root.GetComponentsInChildren<AnimationData>();
        foreach (var ani in aniList)
        {
            MonoBehaviour.DestroyImmediate(ani);
        }

        var exList = Root.GetComponentsInChildren<ExtraData>();
        foreach (var ex in exList)
        {
            MonoBehaviour.DestroyImmediate(ex);
        }
    }

    /// <summary>
    /// Recomputes first, so the result reflects the renderers' current positions.
    /// </summary>
    public Bounds GetRendererBounds()
    {
        CalculateRenderBounds();

        return _RendererBounds;
    }

    /// <summary>
    /// Starts from the first renderer's world bounds and grows them to cover the rest; with no
    /// renderers they stay zero-sized at the origin. Only the center is shifted by Root's world
    /// position, so Root's rotation and scale are not undone. Example: a renderer spanning x 4 to 6
    /// with Root at x 5 gives center x 0 and size x 2.
    /// </summary>
    void CalculateRenderBounds()
    {
        Bounds bounds = new Bounds();
        Renderer[] renderers = Root.GetComponentsInChildren<Renderer>();

        if (renderers.Length > 0)
        {
            bounds = renderers[0].bounds;
        }

        for (int i = 1; i < renderers.Length; i++)
            bounds.Encapsulate(renderers[i].bounds);

        bounds.center -= Root.transform.position;
        _RendererBounds = bounds;
    }

    /// <summary>
    /// Returns the BoxCollider on the first object GetTouchColliders reports. When there is none
    /// and createIfNull is true, a child named Touch on the Default layer is made at Root's origin
    /// with identity rotation and scale, sized with FIT_TO_GRID from freshly computed bounds,
    /// stored in TouchCollider, and the UIDs are refreshed.
    /// </summary>
    public BoxCollider GetTouchCollider(bool createIfNull = false)
    {
        var colliders = Root.transform.GetTouchColliders();
        GameObject colObj = colliders.Select(x => x.gameObject).FirstOrDefault();
        if (colObj != null)
        {
            return colObj.GetComponent<BoxCollider>();
        }
        else
        {
            if(!createIfNull)
            {
                return null;
            }

            CalculateRenderBounds();


            colObj = new GameObject("Touch", new System.Type[] { typeof(BoxCollider) });
            var colTransform = colObj.transform;
            colTransform.parent = Root.transform;
            colTransform.localPosition = Vector3.zero;
            colTransform.localRotation = Quaternion.identity;
            colTransform.localScale = Vector3.one;

            colObj.layer = LayerMask.NameToLayer("Default");

            var collider = colObj.GetComponent<BoxCollider>();

            AdjustCollider(collider, ColliderAdjustType.FIT_TO_GRID);

            TouchCollider = collider;
            _UID.UpdateUIDs();
            return collider;
        }
    }

    /// <summary>
    /// Same lookup and creation as GetTouchCollider, but the new child is named Collider, goes on
    /// the Obstacle layer and is sized with FIT_TO_MODEL; it is not stored in a field and the UIDs
    /// are not refreshed.
    /// </summary>
    public BoxCollider GetPathFindingCollider(bool createIfNull = false)
    {
        var colliders = Root.transform.GetPathFindingColliders();
        GameObject colObj = colliders.Select(x => x.gameObject).FirstOrDefault();
        if (colObj != null)
        {
            return colObj.GetComponent<BoxCollider>();
        }
        else
        {
            if (!createIfNull)
            {
                return null;
            }

            CalculateRenderBounds();


            colObj = new GameObject("Collider", new System.Type[] { typeof(BoxCollider) });
            var colTransform = colObj.transform;
            colTransform.parent = Root.transform;
            colTransform.localPosition = Vector3.zero;
            colTransform.localRotation = Quaternion.identity;
            colTransform.localScale = Vector3.one;
            colObj.layer = LayerMask.NameToLayer("Obstacle");
            var collider = colObj.GetComponent<BoxCollider>();
             AdjustCollider(collider, ColliderAdjustType.FIT_TO_MODEL);
           
            return collider;
        }
    }

    /// <summary>
    /// Uses _RendererBounds as last computed, so when an existing collider is reused the bounds
    /// should be refreshed first.
    /// </summary>
    public void AdjustCollider(BoxCollider collider, ColliderAdjustType type)
    {
        if (type == ColliderAdjustType.FIT_TO_GRID)
        {
            collider.isTrigger = false;
            // Each horizontal size is snapped to whole units: a fractional part above 0.20 is
            // rounded half away from zero, otherwise floored, and anything below 1 becomes 1.
            // Examples: 2.6 gives 3, 2.5 gives 3, 2.3 gives 2, 2.15 gives 2, 0.4 gives 1.
            var newSizeX = ((_RendererBounds.size.x - (int)_RendererBounds.size.x) * 100) > 20 ? (float)Math.Round(_RendererBounds.size.x, MidpointRounding.AwayFromZero) : (float)Math.Floor(_RendererBounds.size.x);
            var newSizeZ = ((_RendererBounds.size.z - (int)_RendererBounds.size.z) * 100) > 20 ? (float)Math.Round(_RendererBounds.size.z, MidpointRounding.AwayFromZero) : (float)Math.Floor(_RendererBounds.size.z);
            collider.size = new Vector3(newSizeX < 1 ? 1 : newSizeX, 1, newSizeZ < 1 ? 1 : newSizeZ);
            // Height is fixed at 1 and the center raised by half of it, so the box spans y 0 to 1
            // above Root.
            collider.center = new Vector3(0, collider.size.y * 0.5f, 0);
        }
        else if (type == ColliderAdjustType.FIT_TO_MODEL)
        {
            // A trigger box as tall as the bounds' top measured from Root's level, with x and z
            // following the bounds center. Example: bounds from y -0.2 to 1.8 give size y 1.8 and
            // center y 0.9, so the part below 0 is left out.
            collider.isTrigger = true;
            collider.size = new Vector3(_RendererBounds.size.x, _RendererBounds.max.y, _RendererBounds.size.z);

            Vector3 center = _RendererBounds.center;
            center.y = collider.size.y * 0.5f;
            collider.center = center;
        }
        else if (type == ColliderAdjustType.FIT_TO_MODEL_TIGHT)
        {
            // This mode changes the collider's transform instead of the box: the BoxCollider's own
            // size and center stay as they were and are scaled by this transform.
            collider.transform.localScale = new Vector3(_RendererBounds.size.x, _RendererBounds.size.y, _RendererBounds.size.z);
            collider.transform.localPosition = _RendererBounds.center;
        }
    }

    /// <summary>
    /// Applies the same three sizings as AdjustCollider to a GameObject's transform, with
    /// localScale standing in for box size and localPosition for center; no trigger flag is
    /// touched.
    /// </summary>
    public void AdjustSize(GameObject collider, ColliderAdjustType type)
    {
        if (type == ColliderAdjustType.FIT_TO_GRID)
        {
            var newSizeX = ((_RendererBounds.size.x - (int)_RendererBounds.size.x) * 100) > 20 ? (float)Math.Round(_RendererBounds.size.x, MidpointRounding.AwayFromZero) : (float)Math.Floor(_RendererBounds.size.x);
            var newSizeZ = ((_RendererBounds.size.z - (int)_RendererBounds.size.z) * 100) > 20 ? (float)Math.Round(_RendererBounds.size.z, MidpointRounding.AwayFromZero) : (float)Math.Floor(_RendererBounds.size.z);
            collider.transform.localScale = new Vector3(newSizeX < 1 ? 1 : newSizeX, 1, newSizeZ < 1 ? 1 : newSizeZ);
            collider.transform.localPosition = new Vector3(0, collider.transform.localScale.y * 0.5f, 0);
        }
        else if (type == ColliderAdjustType.FIT_TO_MODEL)
        {
            collider.transform.localScale = new Vector3(_RendererBounds.size.x, _RendererBounds.max.y, _RendererBounds.size.z);

            Vector3 center = _RendererBounds.center;
            center.y = collider.transform.localScale.y * 0.5f;
            collider.transform.localPosition = center;
        }
        else if (type == ColliderAdjustType.FIT_TO_MODEL_TIGHT)
        {
            collider.transform.localScale = new Vector3(_RendererBounds.size.x, _RendererBounds.size.y, _RendererBounds.size.z);
            collider.transform.localPosition = _RendererBounds.center;
        }
    }

    public void SetTouchCollider(ColliderAdjustType type)
    {
        // Creating the collider already fits it to the grid; the requested type is then applied on
        // top.
        AdjustCollider(GetTouchCollider(true), type);
    }


    public void SetTPathFindingCollider(ColliderAdjustType type)
    {
        // Creating the collider already fits it to the model; the requested type is then applied
        // on top.
        AdjustCollider(GetPathFindingCollider(true), type);
    }

    //Rug, Wallstiker

    public List<Transform> GetSpots()
    {
        // The grid is rebuilt only when its dimensions no longer match the bounds, and only then
        // is spotList reloaded from the Spot_ children; otherwise the current list is returned.
        CheckAndFillGeneratedSpots();

        return spotList;
    }

    /// <summary>
    /// The grid must already exist, so GetSpots or CheckAndFillGeneratedSpots must run first;
    /// indices go [z, x]. Every spot object is then destroyed and rebuilt from the whole grid, so
    /// Spot_ numbering and any held Transform references change.
    /// </summary>
    public void UpdateSpot(int indexX, int indexZ, bool enable)
    {
        generatedSpots[indexZ, indexX] = enable;
        CreateSpots();
    }

    /// <summary>
    /// Derives the footprint with the same snapping as FIT_TO_GRID and expects a grid of (z + 2) by
    /// (x + 2) cells. Example: bounds 2.6 by 1.1 in x and z snap to 3 by 1, giving 3 rows and 5
    /// columns. A matching grid is left untouched and an empty 0×0 array is returned; otherwise the
    /// rebuilt grid is returned.
    /// </summary>
    public bool[,] CheckAndFillGeneratedSpots()
    {
        var newSizeX = ((_RendererBounds.size.x - (int)_RendererBounds.size.x) * 100) > 20 ? (float)Math.Round(_RendererBounds.size.x, MidpointRounding.AwayFromZero) : (float)Math.Floor(_RendererBounds.size.x);
        var newSizeZ = ((_RendererBounds.size.z - (int)_RendererBounds.size.z) * 100) > 20 ? (float)Math.Round(_RendererBounds.size.z, MidpointRounding.AwayFromZero) : (float)Math.Floor(_RendererBounds.size.z);

        Vector3 s = new Vector3(newSizeX < 1 ? 1 : newSizeX, 1, newSizeZ < 1 ? 1 : newSizeZ);

        var sizeX = Mathf.Max(1, Mathf.CeilToInt(s.x));
        var sizeZ = Mathf.Max(1, Mathf.CeilToInt(s.z));

        var valid = generatedSpots != null && generatedSpots.GetLength(0) == sizeZ + 2 && generatedSpots.GetLength(1) == sizeX + 2;
        if (!valid)
        {
            return FillGeneratedSpots(sizeZ + 2, sizeX + 2);
        }

        return new bool[0, 0];
    }

    /// <summary>
    /// Replaces the grid with all cells false, then marks the cell under each Spot_ transform.
    /// Positions are in cell units with the grid centered on Root, and X is mirrored so larger x
    /// gives a smaller column. Example with 3 rows and 5 columns: halfZ 1, halfX 2, a spot at x 2,
    /// z -1 lands in row 0, column 0. Positions outside are clamped onto edge cells.
    /// </summary>
    private bool[,] FillGeneratedSpots(int sizeZ, int sizeX)
    {
        generatedSpots = new bool[sizeZ, sizeX];

        float halfSizeZ = (sizeZ - 1) * 0.5f;
        float halfSizeX = (sizeX - 1) * 0.5f;

        // Matched by name prefix anywhere under Root, and this list replaces spotList.
        spotList = Root.transform.GetComponentsInChildren<Transform>().Where(x => x.name.StartsWith("Spot_")).ToList();

        foreach (var item in spotList)
        {
            var z = item.localPosition.z;
            var x = item.localPosition.x;

            var indexZ = Mathf.Clamp(Mathf.RoundToInt(z + halfSizeZ), 0, sizeZ - 1);
            var indexX = Mathf.Clamp(Mathf.RoundToInt((sizeX - 1) - (x + halfSizeX)), 0, sizeX - 1);

            generatedSpots[indexZ, indexX] = true;
        }


        return generatedSpots;

    }

    /// <summary>
    /// Destroys every current spot and builds one per true cell in row-major order, named Spot_01,
    /// Spot_02 and so on. Positions invert the mapping in FillGeneratedSpots, so a spot read into a
    /// cell is recreated at that cell's center.
    /// </summary>
    private void CreateSpots()
    {
        foreach (var item in spotList)
        {
            GameObject.DestroyImmediate(item.gameObject);
        }

        spotList = new List<Transform>();

        var idx = 1;
        var countZ = generatedSpots.GetLength(0);
        var countX = generatedSpots.GetLength(1);
        var halfSizeZ = (countZ - 1) * 0.5f;
        var halfSizeX = (countX - 1) * 0.5f;
        for (int iz = 0; iz < countZ; iz++)
        {
            bool isBorderZ = (iz == 0 || iz == countZ - 1);
            for (int ix = 0; ix < countX; ix++)
            {
                bool isBorderX = (ix == 0 || ix == countX - 1);

                if (!generatedSpots[iz, ix])
                    continue;

                var z = iz - halfSizeZ;
                var x = (countX - 1 - ix) - halfSizeX;

                var spot = new GameObject(string.Format("Spot_{0:00}", idx));
                idx += 1;
                var tran = spot.transform;
                tran.parent = Root.transform;
                tran.localPosition = new Vector3(x, 0, z);

                // Border-ring spots face inward on each border axis, so a corner spot faces
                // diagonally; interior spots use the negated forward of Root. Example with 5
                // columns: column 0 sits at x 2 and faces -x.
                Vector3 forward = (isBorderX || isBorderZ)
                    ? new Vector3(isBorderX ? -Mathf.Sign(x) : 0, 0, isBorderZ ? -Mathf.Sign(z) : 0)
                    : -Root.transform.forward;

                tran.localRotation = Quaternion.LookRotation(forward, Vector3.up);
                tran.localScale = Vector3.one;

                spotList.Add(tran);
            }
        }
    }

    /// <summary>
    /// Builds a flat quad for a rug or wall sticker, moves Root so the quad's edge starts at the
    /// parent's origin, forces the matching shader onto every EfaRootComponent material, and swaps
    /// the quad into the first MeshFilter under Root. With any other tag the mesh stays empty but
    /// is still assigned.
    /// </summary>
    public Mesh CreateMesh(float sizeX, float sizeZ)
    {
        var newMesh = new Mesh();
        switch(Tag)
        {
            case ElvoriaGameObjectTag.rug:
                ResizeMeshForRug(newMesh, sizeX, sizeZ);
                Root.transform.localPosition = new Vector3(sizeX / 2, 0.001f, sizeZ / 2);
                Positioner.transform.localPosition += Vector3.up * 0.03f;
                foreach (var mat in EfaRootComponent.Materials)
                    mat.shader = RugShader;
                break;
            case ElvoriaGameObjectTag.wallstickers:
                ResizeMeshForWallSticker(newMesh, sizeX, sizeZ);
                Root.transform.localPosition = new Vector3(sizeX / 2, 0, 0);
                foreach (var mat in EfaRootComponent.Materials)
                    mat.shader = WallStickerShader;
                break;

        }

        var meshTarget = Root.GetComponentInChildren<MeshFilter>();

        if (meshTarget != null)
        {
            var oldMesh = meshTarget.sharedMesh;
            meshTarget.sharedMesh = newMesh;
            // Only a mesh this method made earlier is destroyed; a replaced imported mesh is left
            // alone.
            if (tempMeshes.Remove(oldMesh))
            {
                UnityEngine.Object.Destroy(oldMesh);
            }
        }

        // Every generated mesh is kept in tempMeshes, and the one it replaces is released here.
        tempMeshes.Add(newMesh);
        
        return newMesh;

    }

    /// <summary>
    /// A horizontal quad centered on the origin with upward normals and UV 0 to 1 stretched over
    /// it; sizeX 2 and sizeZ 3 give corners at x ±1 and z ±1.5.
    /// </summary>
    private void ResizeMeshForRug(Mesh mesh, float sizeX, float sizeZ)
    {
        float halfX = sizeX * 0.5f;
        float halfZ = sizeZ * 0.5f;

        mesh.vertices = new Vector3[]
        {
            new Vector3(-halfX, 0, -halfZ),
            new Vector3(halfX, 0, -halfZ),
            new Vector3(-halfX, 0, halfZ),
            new Vector3(halfX, 0, halfZ)
        };
        mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
        mesh.uv = new Vector2[]
        {
            new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1)
        };
        
        mesh.normals = new Vector3[] { Vector3.up, Vector3.up, Vector3.up, Vector3.up };
    }

    /// <summary>
    /// An upright quad of the given width and height in the x-y plane at a fixed z of -0.485, built
    /// twice with opposite winding and opposite normals so both faces render. UV u runs from 1 at
    /// the left edge to 0 at the right, mirroring the texture horizontally compared with the rug
    /// quad.
    /// </summary>
    private void ResizeMeshForWallSticker(Mesh mesh, float width, float height)
    {
        var z = -0.485f;
        float halfWidth = width * 0.5f;

        mesh.vertices = new Vector3[]
        {
            new Vector3(-halfWidth, 0, z),
            new Vector3(halfWidth, 0, z),
            new Vector3(-halfWidth, height, z),
            new Vector3(halfWidth, height, z),

            new Vector3(-halfWidth, 0, z),
            new Vector3(halfWidth, 0, z),
            new Vector3(-halfWidth, height, z),
            new Vector3(halfWidth, height, z)
        };
        mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1, 4, 5, 6, 6, 5, 7 };
        mesh.uv = new Vector2[]
        {
            new Vector2(1, 0), new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 1),
            new Vector2(1, 0), new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 1)
        };
        mesh.normals = new Vector3[]
        {
            Vector3.forward, Vector3.forward, Vector3.forward, Vector3.forward,
            Vector3.back, Vector3.back, Vector3.back, Vector3.back
        };
    }
}
