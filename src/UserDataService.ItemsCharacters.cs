/*
 * Reads game data through the SQLite connection and keeps most tables in lazily built caches: each
 * list or dictionary property fills its backing field from Connection.Table on first access and
 * returns that same object while the field is set. Lookups such as GetItem, GetCharacter and
 * GetFurniture read through these caches, and the category checks read CategoryList. Worn items
 * are handled differently: they are queried from their table on every call and changed through
 * row-level Remove, Save and Create calls, some inside a transaction. GetMaxCharacter combines
 * device memory with the player's level config to bound how many customers appear.
 */
using System;
using System.IO;
using System.Web;
using System.Linq;
using System.Security;
using System.Xml.Schema;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using SellaZo.Models.DB;

using UnityEngine;

using SQLite;

using EvdaFen.Data;

using UnityExtensions;


using Animation = SellaZo.Models.DB.Animation;

public partial class UserDataService : IDataAccessObject, System.ComponentModel.INotifyPropertyChanged
{
		
		/// <summary>
		/// Looks the id up in CategoryList and returns true when the category itself or its parent
		/// has id 20, so direct child categories also count. An unknown id gives null from
		/// FirstOrDefault and returns false.
		/// </summary>
		public bool IsAccessory (int category)  {

			Category itemCategory = CategoryList.Where (x => x.Key == category).Select (x => x.Value).FirstOrDefault ();

			if (itemCategory != null) {
				if (itemCategory.ParentCategoryId == 20 || itemCategory.CategoryId == 20) {
					return true;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Uses the same lookup as IsAccessory(int) but matches only ids 6 or 9 exactly. Parents
		/// are not checked, so a subcategory of either returns false.
		/// </summary>
		public bool IsBagOrPurse(int category){

			Category itemCategory = CategoryList.Where (x => x.Key == category).Select (x => x.Value).FirstOrDefault ();

			if (itemCategory != null) {
				if (itemCategory.CategoryId == 6 || itemCategory.CategoryId == 9) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Narrower form of IsBagOrPurse that accepts only id 9.
		/// </summary>
		public bool IsPurse (int category)  {

			Category itemCategory = CategoryList.Where (x => x.Key == category).Select (x => x.Value).FirstOrDefault ();

			if (itemCategory != null) {
				if (itemCategory.CategoryId == 9) { //Purse
					return true;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Decides from the item's own MetaCategoryId rather than the category table. A null item
		/// throws NullReferenceException.
		/// </summary>
		public bool IsAccessory(Item item)
		{
			if (item.MetaCategoryId == 6)
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Resolves the dress-up object to an Item through GetItem. An id with no item, or an item
		/// cache that failed to load, returns false.
		/// </summary>
		public bool IsAccessory(IDressupObject dObj)
		{
			var item = GetItem (dObj.GetItemId ());
			
			if (item == null) {
			    return false;
			}
			
			if (item.MetaCategoryId == 6)
			{
				return true;
			}
			
			return false;
		}
	
	#region ProductBehaviour
	
	public ITableQuery<ProductBehaviour> GetProductBehaviourTable ()
	{
		return Connection.Table<ProductBehaviour> ();
	}	
	
	IDictionary<int, ProductBehaviour> _ProductBehaviourList;

	/// <summary>
	/// Built once from the whole table and keyed by ProductBehaviourId. ToDictionary throws if two
	/// rows share an id.
	/// </summary>
	public IDictionary<int,ProductBehaviour> ProductBehaviourList { 
		get { 
			if (this._ProductBehaviourList == null) {
				this._ProductBehaviourList = GetProductBehaviourTable ().ToDictionary (x => x.ProductBehaviourId);
			}
			
			return this._ProductBehaviourList;
		}
	}
	
	public ProductBehaviour GetProductBehaviour (int ProductBehaviourId)
	{
		ProductBehaviour ProductBehaviour;
		
		return (this.ProductBehaviourList.TryGetValue (ProductBehaviourId, out ProductBehaviour)) ? ProductBehaviour : null;
	}
	
	/// <summary>
	/// Delegates to the id lookup and logs an error when the product's behaviour id is missing. It
	/// still returns null, so callers must check the result.
	/// </summary>
	public ProductBehaviour GetProductBehaviour (Product product)
	{
		ProductBehaviour ProductBehaviour = GetProductBehaviour (product.ProductBehaviourId);

		if (ProductBehaviour == null) {
			Debug.LogErrorFormat ("Product {0} does not have ProductBehaviour", product.ProductId);
		}

		return ProductBehaviour;
	}
	
	#endregion
	
	#region Item
	
	public ITableQuery<Item> GetItemTable ()
	{
		return Connection.Table<Item> ();
	}	
	
	IDictionary<int, Item> _ItemList;

	/// <summary>
	/// If loading throws, the exception is logged and the field stays null. This property then
	/// returns null, and the next access tries the load again; GetItem guards for that case.
	/// </summary>
	public IDictionary<int,Item> ItemList { 
		get {
			if (this._ItemList == null)
			{
					using (new UnityAutoProfiler ("DB-ItemList", profileCallInEditor: true)) {
						try {
							this._ItemList = GetItemTable ().ToDictionary (x => x.ItemId);
						} catch (Exception ex) {
							Debug.LogException (ex);
						}
					}
			}
			
			return this._ItemList;
		}
	}
	/// <summary>
	/// Returns null both for an unknown id and when ItemList could not be loaded.
	/// </summary>
	public Item GetItem (int itemId)
	{
		Item item;
		if (ItemList == null) { return null; }
		return (this.ItemList.TryGetValue (itemId, out item)) ? item : null;
	}
	
	#endregion
	
	#region Props

	public ITableQuery<Props> GetPropsTable ()
	{
		return Connection.Table<Props> ();
	}
	
	IDictionary<int, Props> _PropsList;

	/// <summary>
	/// Unlike ItemList, a load failure here propagates to the caller.
	/// </summary>
	public IDictionary<int, Props> PropsList { 
		get {
			if (this._PropsList == null)
			{
				this._PropsList = GetPropsTable ().ToDictionary (x => x.PropsId);
			}
			
			return this._PropsList;
		}
	}
	public Props GetProps (int propsId)
	{
		Props Props;
		
		return (this.PropsList.TryGetValue (propsId, out Props)) ? Props : null;
	}

	
	#endregion

	#region AppLibrary3DLayerConflict
	IList<AppLibrary3DLayerConflict> _AppLibrary3DLayerConflictList;
	/// <summary>
	/// This is the only path that builds the cache. returnList receives the same list stored in the
	/// field, so both branches return the cached instance.
	/// </summary>
	public IList<AppLibrary3DLayerConflict> AppLibrary3DLayerConflictList {
		get {
			IList<AppLibrary3DLayerConflict> returnList;

			if (this._AppLibrary3DLayerConflictList == null) {
				returnList = this._AppLibrary3DLayerConflictList = GetAppLibrary3DLayerConflictTable ().ToList ();
			} else {
				returnList = this._AppLibrary3DLayerConflictList;
			}

			return returnList;
		}
	}
	#endregion

	#region StyleTag
	
	public ITableQuery<StyleTag> GetStyleTagTable ()
	{
		return Connection.Table<StyleTag> ();
	}

	/// <summary>
	/// Maps the enum to the lowercase type string stored in the ObjectType column. It returns a
	/// deferred SQLite-net query filtered on both object id and type, so the table is read each
	/// time the result is enumerated.
	/// </summary>
	public IEnumerable<StyleTag> GetAssetTagList (StyleTag.ObjectTypeEnum type, int objectId)
	{
		var typeStr = string.Empty;
		
		switch (type)
		{
			case StyleTag.ObjectTypeEnum.Character:
				typeStr = "character";
				break;
			case StyleTag.ObjectTypeEnum.Product:
				typeStr = "product";
				break;
			case StyleTag.ObjectTypeEnum.Furniture:
				typeStr = "furniture";
				break;
			
			default:
				break;
		}
			
		
		return GetStyleTagTable ().Where (x =>
			(x.ObjectId == objectId)
			& (x.ObjectType == typeStr)
		);
	}

	
	#endregion
	
	
	#region Character Item
	[Obsolete ("GetCharacterItemListForCharacter not used by dressup any more")]
	public IList<Item> GetItemListForCharacter (int characterId)
	{
		// Only for character 1: users with the NUXNewYou test enabled and in group B get character
		// 190's items instead. Other ids pass through unchanged.
		bool isNuxNew = GameController.Instance.ABTestService.IsABTestEnable(ABTestGroup.NUXNewYou);
		string tesGroup = GameController.Instance.ABTestService.GetUserTestGroup(ABTestGroup.NUXNewYou);
		
		if(characterId == 1)
		{
			if(isNuxNew && tesGroup == "B")
			{
				characterId = 190;
			}
		}
		
		// A known id returns the cached list itself, so changes a caller makes to it persist.
		// Unknown ids get a new empty list.
		if (CharacterItemList.ContainsKey (characterId)) {
			return CharacterItemList [characterId];
		} else {
			return new List<Item> ();
		}
	}
	
	public ITableQuery<CharacterItem> GetCharacterItemTable ()
	{
		return Connection.Table<CharacterItem> ();
	}
	
	/// <summary>
	/// The subquery drops join rows whose character id is absent from the character table.
	/// </summary>
	public List<CharacterItem> GetFullCharacterItemList(){
		return Connection.Query<CharacterItem>("SELECT * FROM character_item WHERE character_id IN (SELECT character_id FROM character);");
	}
	
	IDictionary<int, IList<Item>> _CharacterItemList;
	[Obsolete ("CharacterItemList not used by dressup any more")]
	public IDictionary<int, IList<Item>> CharacterItemList {
		get {
			
			
			// Groups items by character id. Rows whose item is missing are logged and skipped, and
			// rows whose character is not in CharacterList are skipped. For characters of type
			// customer, json face_shape items are left out. The key is added before these checks,
			// so a character whose rows are all skipped still gets an empty list. The result is
			// cached only when non-empty, so an empty table is re-queried on every access.
			if (this._CharacterItemList == null) {
				
				var _result = new Dictionary<int, IList<Item>> ();
				var _characterItemTable = GetFullCharacterItemList ();
				
				foreach(var characterItem in _characterItemTable){
					if(!_result.ContainsKey(characterItem.CharacterId)){
						_result.Add(characterItem.CharacterId, new List<Item>());
					}
					
					var asset = GetItem(characterItem.ItemId);
					
					if(asset != null){
							
						var character = GetCharacter(characterItem.CharacterId);
						if(character == null){
							continue;
						}
							
						if (asset.AssetType == "json" && asset.JsonType == "face_shape" && character != null && character.CharacterType == "customer")
						{
							continue;
						}
						
						_result[characterItem.CharacterId].Add(asset);
					}else{
						Debug.Log ("asset.ItemId is null: " + characterItem.ItemId);
					}

				}
				if (_result.Count > 0) {
					this._CharacterItemList = _result;
				}
			}
		
			
			return this._CharacterItemList;
		}
	}
	
	public ITableQuery<Animation> GetAnimationTable ()
	{
		return Connection.Table<Animation> ();
	}
	
	IList<Animation> _animationList;
	public IList<Animation> AnimationList {
		get {			
			if (_animationList == null) {
				_animationList = new List<Animation> (GetAnimationTable ());
			}
			
			return _animationList;
		}
	}
	
	
	
	
	#endregion

	/// <summary>
	/// Linear search of the cached CharacterList. It returns null for an unknown id and the first
	/// match if ids repeat.
	/// </summary>
	public Character GetCharacter (int characterId){
		return CharacterList.FirstOrDefault (x => x.CharacterId == characterId);
	}
	
	public Character GetCharacterByName (string characterName){
		return CharacterList.FirstOrDefault (x => x.Name == characterName);
	}

	public ITableQuery<Character> GetCharacterTable (){
		return Connection.Table<Character> ();
	}
	
	private IList<Character> _CharacterList;
	public IList<Character> CharacterList {
		get{
			if (_CharacterList == null) {
				_CharacterList = new List<Character> (GetCharacterTable ());
			}
			
			return _CharacterList;
		}
	}
	
	#region UserCharacter
	
	public UserCharacter GetUserCharacter (int userCharacterId){
		return UserCharacterList.FirstOrDefault (x => x.UserCharacterId == userCharacterId);
	}
	
	public UserCharacter GetUserCharacterByCharacterId (int characterId){
		return UserCharacterList.FirstOrDefault (x => x.CharacterId == characterId );
	}
	
	private ITableQuery<UserCharacter> GetUserCharacterTable (){
		return Connection.Table<UserCharacter> ();
	}
	
	private ObservableCollection<UserCharacter> _UserCharacterList;
	public ObservableCollection<UserCharacter> UserCharacterList {
		get{
						
			
			// On first access, the lambda passed to Do sets each row's Character from
			// CharacterList, which loads that cache first. A row whose character is missing keeps
			// a null Character.
			if (_UserCharacterList == null) {
			  	using (new UnityAutoProfiler ("DB-UserCharacterList", profileCallInEditor: true)) {
					_UserCharacterList = new ObservableCollection<UserCharacter> (GetUserCharacterTable ().Do (x => {
						x.Character = GetCharacter (x.CharacterId);
					}));
				}
			}
			
			return _UserCharacterList;
		}
	}
	
	/// <summary>
	/// Compares this user character's saved rows with newOutfit by ItemId. In one transaction it
	/// deletes every saved row whose item is absent from the new outfit and adds a row for each new
	/// item. Example: saved items 3, 5, 8 and a new outfit of 5, 8, 9 remove the row for 3 and add 9.
	/// </summary>
	public void SaveUserCharacterWornItems (UserCharacter userCharacter, IEnumerable<Item> newOutfit)
	{
		var currentSavedOutfit = GetUserCharacterWornItemTable().Where (x => x.UserCharacterId == userCharacter.UserCharacterId).ToArray();
		var removeItems = currentSavedOutfit.Where (x => !newOutfit.Any (item => item.ItemId == x.ItemId)).ToArray();
		
		Connection.RunInTransaction (() => {
			foreach (var asset in removeItems){
				asset.Remove ();
			}
			foreach (var item in newOutfit.Where (item => !currentSavedOutfit.Any (x => x.ItemId == item.ItemId))){
				AddUserWormItem (userCharacter.UserCharacterId, item.ItemId);
			}
		});
	}
	
	public void RemoveUserCharacterWornBags ()
	{
		try{
			// Loads worn rows of every user character and keeps those whose item has CategoryId 6.
			// An item id missing from ItemList makes GetItem return null, which throws here. The
			// catch logs it before the transaction starts, so nothing is removed.
			var removeItems = GetUserCharacterWornItemTable ().ToArray ()
			                                                  .Where (x => GetItem (x.ItemId).CategoryId == 6).ToArray ();
			
			
			Connection.RunInTransaction (() => {
				foreach (var asset in removeItems){
					asset.Remove ();
				}
			});
			
		}
		catch(Exception e){
			UnityEngine.Debug.LogException(e);
		}
	}

	/// <summary>
	/// Matches rows by item id across all user characters, not one outfit. Returns whether any row
	/// was found.
	/// </summary>
	public bool RemoveUserWornItem (int itemId)
	{
		var items = GetUserCharacterWornItemTable ().Where (x => x.ItemId == itemId).ToList ();

		if (items != null && items.Count > 0) {				
			foreach (var asset in items){
				asset.Remove ();
				asset.Save();
			}
			return true;
		}
		return false;
	}
	
    /// <summary>
    /// Creates one worn-item row linking the user character to the item. No check for an identical
    /// existing row is made here.
    /// </summary>
    public void AddUserWormItem (int userCharacterId, int itemId)
    {
		var item = new UserCharacterWornItem ();
		item.UserCharacterId = userCharacterId;
		item.ItemId = itemId;
	
		item.Create ();
	
    }
	
	#endregion
	
	#region UserCharacterWornItem
	private ITableQuery<UserCharacterWornItem> GetUserCharacterWornItemTable ()
	{
		return Connection.Table<UserCharacterWornItem> ();
	}
	
	public IEnumerable<UserCharacterWornItem> GetUserCharacterWornItemList (UserCharacter userCharacter)
	{		
		// The query is deferred, so each enumeration reads the table again and reflects removals
		// made since.
		return GetUserCharacterWornItemTable ().Where (x => x.UserCharacterId == userCharacter.UserCharacterId);
	}
	
	#endregion
	
	public IList<CustomerName> CustomerNameList {
		get {
			if( _CustomerNameList == null ) {
				_CustomerNameList = new List<CustomerName>( Connection.Table<CustomerName> () );
			}
			return _CustomerNameList;
		}
	}
	
	public string GetRandomCustomerName() {
		return CustomerNameList.GetRandomElement().Name;
	}
	/// <summary>
	/// The generator is created once and given this service as its data source.
	/// </summary>
	protected AssetTagListGenerator AssetTagListGenerator {
		get {
			if( _AssetTagListGenerator == null ) {
				_AssetTagListGenerator = new AssetTagListGenerator( this );
			}
			return _AssetTagListGenerator;
		}
	}
	public virtual IEnumerable<StyleTag> GetRandomAssetTags() {
		return AssetTagListGenerator.GenerateAssetTagList();
	}
	
	public int GetMaxCharacter () {
		var levelConfig = GetLevelConfig(UserData.UserLevel);
		// SystemInfo.systemMemorySize is in megabytes. The checks run from the largest threshold
		// down, so the last one that passes wins. Example: 3000 MB passes 4500 and 3500 and ends
		// at 15, 2000 MB ends at 12, and 4500 MB or more keeps the starting 18. CustomersPerMinute
		// then caps the result, so 15 and 10 give 10. With no config for the level, the memory
		// value stands.
		int maxCustomers = 18;
		if( SystemInfo.systemMemorySize < 4500 ) {
			maxCustomers = 18;
		}
		if( SystemInfo.systemMemorySize < 3500 ) {
			maxCustomers = 15;
		}
		if( SystemInfo.systemMemorySize < 2500 ) {
			maxCustomers = 12;
		}
		if( SystemInfo.systemMemorySize < 1500 ) {
			maxCustomers = 9;
		}
		if( SystemInfo.systemMemorySize < 600 ) {
			maxCustomers = 6;
		}
		if (levelConfig != null) {
			maxCustomers = Math.Min( maxCustomers, levelConfig.CustomersPerMinute );
		} 
		
		return maxCustomers;
	}

	#region Occasions
	private ITableQuery<Occasions> GetOccasionTable() { return Connection.Table<Occasions>(); }
	
	Dictionary<int, Occasions> _occasionDictionary;
	private Dictionary<int, Occasions> OccasionDictionary { get {
			if (this._occasionDictionary == null)
			{
				this._occasionDictionary = GetOccasionTable().ToDictionary(x => x.OccasionId);
			}
			
			return this._occasionDictionary;
		}}
	
	/// <summary>
	/// Indexes the dictionary directly, so an unknown id throws KeyNotFoundException instead of
	/// returning null.
	/// </summary>
	public Occasions GetOccasion(int occasionId){
		return OccasionDictionary[occasionId];
	}

	IList<Occasions> _OccasionList;
	/// <summary>
	/// A separate cache from OccasionDictionary over the same table, so that table is read once for
	/// each.
	/// </summary>
	public IList<Occasions> OccasionList {
		get{
			
			if (_OccasionList == null) {
				_OccasionList = new List<Occasions> (GetOccasionTable ());
			}
			
			return _OccasionList;
		}
	}
	#endregion

	#region Furniture
	/// <summary>
	/// Logs and returns null when the id is missing, unlike GetFurnitureByName, which throws.
	/// </summary>
	public Furniture GetFurniture (int furnitureId)
	{
		var returnValue = FurnitureList.FirstOrDefault (x => x.FurnitureId == furnitureId);
		if( returnValue == null ) {
			Debug.LogError( string.Format( "Could not find Furniture Id {0}.", furnitureId ) );
		}
		
		return returnValue;	
	}

	/// <summary>
	/// The exception is logged before it is thrown, so it appears in the Unity log even when a
	/// caller catches it.
	/// </summary>
	public Furniture GetFurnitureByName(string furnitureName) {
		var returnValue = FurnitureList.FirstOrDefault (x => x.FurnitureName == furnitureName);
		if (returnValue == null) {
			var message = string.Format ("Couldn't find Furniture object with FurnitureName = {0}", furnitureName);
			InvalidOperationException ex = new InvalidOperationException (message);
			Debug.LogException(ex);
			throw ex;
		}
		return returnValue;
	}
	
	#region furniture

	public ITableQuery<Furniture> GetFurnitureTable ()
	{
		return Connection.Table<Furniture> ();
	}

	private IList<Furniture> _FurnitureList;
	public IList<Furniture> FurnitureList { 
		get {
			if (this._FurnitureList == null) {
				_FurnitureList = new List<Furniture>(GetFurnitureTable());
				// Colors are attached to every furniture row while the cache is first built, so
				// later reads of FurnitureColorList need no query.
				foreach (var furniture in this._FurnitureList) {
					furniture.FurnitureColorList = GetFurnitureColorList(furniture).ToList();
				}
			}
			
			return this._FurnitureList;
		}
	}
	#endregion
	#endregion
	
}
