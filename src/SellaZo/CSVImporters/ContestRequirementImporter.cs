#define ENABLE_CSV_LOGGING

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using EvdaFen.Data;
using SellaZo.Models.DB;
using SQLite;
using UnityEngine;

namespace SellaZo.CSVImporters
{
	public class ContestRequirementImporter : CsvImporter
	{
		private SQLiteConnection Connection;

		private Dictionary<string, Brand> _brandDictionary;
		private Dictionary<string, SpecialDeal> _specialDealDictionary;
		private Dictionary<string, MysterySet> _mysterySetDictionary;
		private Dictionary<string, Manufacturer> _manufacturerDictionary;
		private Dictionary<string, FurnitureType> _furnitureTypeDictionary;
		private Dictionary<string, Category> categoryDictionary;
		private Dictionary<string, Product> productDictionary;
		private Dictionary<string, YouCustomization> youDictionary;
		private Dictionary<string, Pose> poseDictionary;
		private Dictionary<string, Expression> expressionDictionary;
		private Dictionary<string, Contest> contestDictionary;
		private Dictionary<string, MetaCategory> metaCategoryDictionary;
		private Dictionary<string, ColorTag> colorTagDictionary;
		private Dictionary<string, FeatureTag> featureTagDictionary;
		private Dictionary<string, Furniture> furnitureDictionary;
		private Dictionary<string, Wallpaper> wallpaperDictionary;
		private Dictionary<string, FloorTile> floorTileDictionary;
		private Dictionary<string, Boutique> boutiqueDictionary;

		private DateTime Epoch = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);

		public ContestRequirementImporter(string csvFilename)
			: base(csvFilename)
		{

		}

		public override void Import()
		{
		}

		public void Import(SQLiteConnection connection)
		{
			Connection = connection;

			_brandDictionary = Connection.Table<Brand>().ToDictionary(x => x.DisplayName);
			_specialDealDictionary = Connection.Table<SpecialDeal>().ToDictionary(x => x.DealName);
			_mysterySetDictionary = Connection.Table<MysterySet>().ToDictionary(x => x.DisplayName);
			_manufacturerDictionary = Connection.Table<Manufacturer>().ToDictionary(x => x.DisplayName);
			_furnitureTypeDictionary = Connection.Table<FurnitureType>().ToDictionary(x => x.DisplayName);
			categoryDictionary = Connection.Table<Category>().ToDictionary(x => x.DisplayName);
			productDictionary = Connection.Table<Product>().ToDictionary(x => x.Name);
			youDictionary = Connection.Table<YouCustomization>().ToDictionary(x => x.Name);
			poseDictionary = Connection.Table<Pose>().ToDictionary(x => x.Name);
			expressionDictionary = Connection.Table<Expression>().ToDictionary(x => x.Name);
			contestDictionary = Connection.Table<Contest>().GroupBy(x=>x.RewardItemName).ToDictionary(grp=>grp.Key,grp=>grp.First());
			metaCategoryDictionary = Connection.Table<MetaCategory>().ToDictionary(x=>x.DisplayName);
			colorTagDictionary = Connection.Table<ColorTag>().ToDictionary(x=>x.DisplayName);
			featureTagDictionary = Connection.Table<FeatureTag> ().ToDictionary (x => x.DisplayName);
			furnitureDictionary = Connection.Table<Furniture>().ToDictionary(x=> x.DisplayName);
			wallpaperDictionary = Connection.Table<Wallpaper>().ToDictionary(x=> x.DisplayName);
			floorTileDictionary = Connection.Table<FloorTile>().ToDictionary(x=> x.DisplayName);
			boutiqueDictionary = Connection.Table<Boutique>().ToDictionary(x=> x.BoutiqueName);

         

			var records = csvContext.Read<ContestReqirementRecord>(CsvFilePath, csvFileDescription);

			#if ENABLE_CSV_LOGGING
			var startTime = DateTime.Now;
			CsvImportDebug.Log("Import contest requirements from " + CsvFilePath);
			#endif
			foreach (ContestReqirementRecord record in records)
			{
				if (record.Import != null && record.Import.ToUpper() == "Y")
				{
					try{
						_importTestRequirement(record);
					}catch(Exception e){
						Debug.LogError("Contest id: "+record.ContestId+"have Exception");
						Debug.LogException (e);
					}
				}
			}
			#if ENABLE_CSV_LOGGING
			var endTime = DateTime.Now;
			CsvImportDebug.Log("Contest requirements imported in " + (endTime-startTime).TotalSeconds.ToString("#.000") + " seconds");
			#endif
		}

		private void _printAllMessages(){
			#if ENABLE_CSV_LOGGING
			string data = "All Contests with Requirements: \n";
			var allRequirements = Connection.Table<ContestRequirement>().ToList();
			List<int> listContestId = new List<int>();
			foreach(var item in allRequirements){
				if(!listContestId.Contains(item.ContestId))
					listContestId.Add(item.ContestId);
			}
			foreach(var contestId in listContestId){
				try{
					data+=string.Format("ContestId {0}: ",contestId);
					var currentRequirementList = allRequirements.Where(x=>x.ContestId == contestId).ToList();
					data+=string.Format("{0} requirements :",currentRequirementList.Count);
					foreach(var req in currentRequirementList){
						data+= "\n";
						data+=GenerateRequirementMessage(Connection, req);
					}
					data+= "\n\n";
				}catch(Exception e){
					Debug.LogError("Contest id GenerateRequirementMessage: "+contestId+"have Exception");
					Debug.LogException (e);
				}
			}
			Debug.Log(data);
			#endif
		}

		private void _importTestRequirement(ContestReqirementRecord record)
		{
			_importRequirements(record);
		}

		private void _getAllowReuse(string isAllowReuse, out bool result)
		{
			if (isAllowReuse == "No")
			{
				result = false;
			}
			else if (isAllowReuse != string.Empty)
			{
				result = true;
			}
			else
			{
				result = true;
			}
		}

		private void _getUnique(string isUnique, out bool result)
		{
			if (isUnique != null)
			{
				if (isUnique.ToLower() == "yes")
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
		}

		private void _getBrandCollectionOrDeal(bool isBoutiqueChallenge, string displayName, out int brandId, out int collectionId, out int dealId)
		{
			brandId = 0;
			collectionId = 0;
			dealId = 0;

			if (displayName != null && !displayName.Equals(String.Empty) && !displayName.Equals(String.Empty))
			{
				if (_mysterySetDictionary.ContainsKey(displayName))
				{
					_getCollection(displayName, out collectionId);
				}
				else if (_specialDealDictionary.ContainsKey(displayName))
				{
					_getDeal(displayName, out dealId);
				}
				else if (_brandDictionary.ContainsKey(displayName) && !isBoutiqueChallenge)
				{
					_getBrand(displayName, out brandId);
				}
				else if (_manufacturerDictionary.ContainsKey(displayName))
				{
					_getManufacturer(displayName, out brandId);
				}
			}
		}

		private void _getBrand(string displayName, out int brandId)
		{
			if (displayName == null)
			{
				brandId = 0;
				return;
			}
			if (_brandDictionary.ContainsKey(displayName))
			{
				brandId = _brandDictionary[displayName].BrandId;
			}
			else
			{
				brandId = 0;
				throw new Exception("Brand Not Found: " + displayName);
			}
		}

		private void _getDeal(string displayName, out int dealId)
		{
			if (displayName == null)
			{
				dealId = 0;
				return;
			}
			if (_specialDealDictionary.ContainsKey(displayName))
			{
				dealId = _specialDealDictionary[displayName].SpecialDealId;
			}
			else
			{
				dealId = 0;
				throw new Exception("Deal Not Found: " + displayName);
			}
		}

		private void _getCollection(string displayName, out int collectionId)
		{
			if (displayName == null)
			{
				collectionId = 0;
				return;
			}
			if (_mysterySetDictionary.ContainsKey(displayName))
			{
				collectionId = _mysterySetDictionary[displayName].MysterySetId;
			}
			else
			{
				collectionId = 0;
				throw new Exception("Collection Not Found: " + displayName);
			}
		}

		private void _getManufacturer(string displayName, out int manufacturerId)
		{
			if (displayName == null)
			{
				manufacturerId = 0;
				return;
			}
			if (_manufacturerDictionary.ContainsKey(displayName))
			{
				manufacturerId = _manufacturerDictionary[displayName].ManufacturerId;
			}
			else
			{
				manufacturerId = 0;
				throw new Exception("Manufacturer Not Found: " + displayName);
			}
		}

		private void _getIsAwardItem(string isAwardItem, out bool result)
		{
			if (isAwardItem == null)
			{
				result = false;
				return;
			}
			if (isAwardItem == "Yes")
			{
				result = true;
			}
			else
			{
				result = false;
			}
		}

		private void _getMetaCategory(string displayName, out int metaCategoryId)
		{
			if (displayName == null)
			{
				metaCategoryId = 0;
				return;
			}
			if (metaCategoryDictionary.ContainsKey(displayName))
			{
				metaCategoryId = metaCategoryDictionary[displayName].MetaCategoryId;
			}
			else
			{
				metaCategoryId = 0;
				throw new Exception("MetaCategory Not Found: " + displayName);
			}
		}

		private void _getBoutique(string displayName, out int boutiqueId)
		{
			if (displayName == null)
			{
				boutiqueId = 0;
				return;
			}
			if (boutiqueDictionary.ContainsKey(displayName))
			{
				boutiqueId = boutiqueDictionary[displayName].BoutiqueId;
			}
			else
			{
				boutiqueId = 0;
				throw new Exception("Boutique Not Found: " + displayName);
			}
		}

		private void _getCategory(string displayName, out int categoryId)
		{
			if (displayName == null)
			{
				categoryId = 0;
				return;
			}
			if (categoryDictionary.ContainsKey(displayName))
			{
				categoryId = categoryDictionary[displayName].CategoryId;
			}
			else
			{
				categoryId = 0;
				throw new Exception("Category Not Found: " + displayName);
			}
		}

		private void _getFurnitureTypeId(string displayName, out int fTypeId)
		{
			if (displayName == null)
			{
				fTypeId = 0;
				return;
			}
			if (_furnitureTypeDictionary.ContainsKey(displayName))
			{
				fTypeId = _furnitureTypeDictionary[displayName].FurnitureTypeId;
			}
			else
			{
				fTypeId = 0;
				throw new Exception("FurnitureType Not Found: " + displayName);
			}
		}

		private void _getItemIDwithProductOrYouCust(string displayName, out int itemId)
		{
			if (displayName == null)
			{
				itemId = 0;
				return;
			}
			if (productDictionary.ContainsKey(displayName))
			{
				itemId = productDictionary[displayName].ItemId;
			}
			else if (youDictionary.ContainsKey(displayName))
			{
				itemId = youDictionary[displayName].ItemId;
			}
			else if (contestDictionary.ContainsKey(displayName))
			{
				itemId = contestDictionary[displayName].RewardGreatValue;
			}
			else
			{
				itemId = 0;
				throw new Exception("Product Not Found: " + displayName);
			}
		}

		private void _getPoseId(string displayName, out int poseId)
		{
			if (displayName == null)
			{
				poseId = 0;
				return;
			}
			if (poseDictionary.ContainsKey(displayName))
			{
				poseId = poseDictionary[displayName].PoseId;
			}
			else
			{
				poseId = 0;
				throw new Exception("Pose Not Found: " + displayName);
			}
		}

		private void _getExpressionId(string displayName, out int expressionId)
		{
			if (displayName == null)
			{
				expressionId = 0;
				return;
			}
			if (expressionDictionary.ContainsKey(displayName))
			{
				expressionId = expressionDictionary[displayName].ExpressionId;
			}
			else
			{
				expressionId = 0;
				throw new Exception("ExpressionId Not Found: " + displayName);
			}
		}

		private void _getColorTagId(string displayName, out int colorTagId)
		{
			if (displayName == null)
			{
				colorTagId = 0;
				return;
			}
			if(colorTagDictionary.ContainsKey(displayName))
			{
				colorTagId = colorTagDictionary[displayName].ColorTagId;
			}
			else
			{
				colorTagId = 0;
				throw new Exception("Color Tag Not Found: " + displayName);
			}
		}
		private void _getFeatureTagId(string displayName, out int featureTagId)
		{
			if (displayName == null)
			{
				featureTagId = 0;
				return;
			}
			if(featureTagDictionary.ContainsKey(displayName))
			{
				featureTagId = featureTagDictionary[displayName].FeatureTagId;
			}
			else
			{
				featureTagId = 0;
			}
		}

		private void _getFurnitureId(string displayName, out int furnitureId)
		{
			if (displayName == null)
			{
				furnitureId = 0;
				return;
			}
			if(furnitureDictionary.ContainsKey(displayName))
			{
				furnitureId = furnitureDictionary[displayName].FurnitureId;
			}
			else
			{
				furnitureId = 0;
				throw new Exception("Furniture Not Found: " + displayName);
			}
		}

		private void _getWallpaperId(string displayName, out int wallpaperId)
		{
			if (displayName == null)
			{
				wallpaperId = 0;
				return;
			}
			if(wallpaperDictionary.ContainsKey(displayName))
			{
				wallpaperId = wallpaperDictionary[displayName].WallpaperId;
			}
			else
			{
				wallpaperId = 0;
				throw new Exception("Wallpaper Not Found: " + displayName);
			}
		}
	
		private void _getFloorTileId(string displayName, out int floorTileId)
		{
			if (displayName == null)
			{
				floorTileId = 0;
				return;
			}
			if(floorTileDictionary.ContainsKey(displayName))
			{
				floorTileId = floorTileDictionary[displayName].FloorTileId;
			}
			else
			{
				floorTileId = 0;
				throw new Exception("FloorTile Not Found: " + displayName);
			}
		}

		public bool IsFurnitureTypeMetaCategory(string meta)
		{
			return meta == "Furniture" || meta == "Wall and Floor" || meta == "Display";
		}

		private void _importRequirements(ContestReqirementRecord record)
		{
			int contestId = 0;
			int.TryParse(record.ContestId, out contestId);

			//fashion requirements
			var fReqMessage = new string[4];
			var fReqParam = new FashionRequirementParam[4];
			var fReqIsNotNull = new bool[4];

			//bssm requirements
			var bssmReqMessage = new string[4];
			var bssmReqParam = new BoutiqueStockStaffMannequinRequirementParam[4];
			var bssmReqIsNotNull= new bool[4];

			//boutique requirements
			var btqReqParam = new BoutiqueFurnitureRequirementParam[4];
			var btqReqIsNotNull = new bool[4];

			//fashion
			fReqMessage[0] = record.Req1Description;
			fReqMessage[1] = record.Req2Description;
			fReqMessage[2] = record.Req3Description;
			fReqMessage[3] = record.Req4Description;

			fReqIsNotNull[0] = Int32.TryParse(record.F1Qty, out fReqParam[0].Quantity);
			_getAllowReuse(record.F1AllowReuse, out fReqParam[0].AllowReuse);
			_getBrandCollectionOrDeal(false, record.F1Brand, out fReqParam[0].BrandId, out fReqParam[0].CollectionId, out fReqParam[0].DealId);
			_getBrandCollectionOrDeal(false, record.F1BrandOR, out fReqParam[0].BrandIdOr, out fReqParam[0].CollectionIdOr, out fReqParam[0].DealIdOr);
			_getIsAwardItem(record.F1isaward, out fReqParam[0].IsAwardItem);
			_getMetaCategory(record.F1Meta, out fReqParam[0].MetaCategoryId);
			_getMetaCategory(record.F1MetaOR, out fReqParam[0].MetaCategoryIdOr);
			_getCategory(record.F1CatSub, out fReqParam[0].CategoryId);
			_getCategory(record.F1CatSubOR, out fReqParam[0].CategoryIdOr);
			_getItemIDwithProductOrYouCust(record.F1Item, out fReqParam[0].ItemId);
			_getItemIDwithProductOrYouCust(record.F1ItemOR, out fReqParam[0].ItemIdOr);
			_getPoseId(record.F1Pose, out fReqParam[0].PoseId);
			_getPoseId(record.F1PoseOR, out fReqParam[0].PoseIdOr);
			_getExpressionId(record.F1Expression, out fReqParam[0].ExpressionId);
			_getExpressionId(record.F1ExpressionOR, out fReqParam[0].ExpressionIdOr);
			_getColorTagId(record.F1Color, out fReqParam[0].ColorId);
			_getColorTagId(record.F1ColorOR, out fReqParam[0].ColorIdOr);
			_getFeatureTagId(record.F1Feature, out fReqParam[0].FeatureId);
			_getFeatureTagId(record.F1FeatureOR, out fReqParam[0].FeatureIdOr);

			fReqIsNotNull[1] = Int32.TryParse(record.F2Qty, out fReqParam[1].Quantity);
			_getAllowReuse(record.F2AllowReuse, out fReqParam[1].AllowReuse);
			_getBrandCollectionOrDeal(false, record.F2Brand, out fReqParam[1].BrandId, out fReqParam[1].CollectionId, out fReqParam[1].DealId);
			_getBrandCollectionOrDeal(false, record.F2BrandOR, out fReqParam[1].BrandIdOr, out fReqParam[1].CollectionIdOr, out fReqParam[1].DealIdOr);
			_getIsAwardItem(record.F2isaward, out fReqParam[1].IsAwardItem);
			_getMetaCategory(record.F2Meta, out fReqParam[1].MetaCategoryId);
			_getMetaCategory(record.F2MetaOR, out fReqParam[1].MetaCategoryIdOr);
			_getCategory(record.F2CatSub, out fReqParam[1].CategoryId);
			_getCategory(record.F2CatSubOR, out fReqParam[1].CategoryIdOr);
			_getItemIDwithProductOrYouCust(record.F2Item, out fReqParam[1].ItemId);
			_getItemIDwithProductOrYouCust(record.F2ItemOR, out fReqParam[1].ItemIdOr);
			_getPoseId(record.F2Pose, out fReqParam[1].PoseId);
			_getPoseId(record.F2PoseOR, out fReqParam[1].PoseIdOr);
			_getExpressionId(record.F2Expression, out fReqParam[1].ExpressionId);
			_getExpressionId(record.F2ExpressionOR, out fReqParam[1].ExpressionIdOr);
			_getColorTagId(record.F2Color, out fReqParam[1].ColorId);
			_getColorTagId(record.F2ColorOR, out fReqParam[1].ColorIdOr);
			_getFeatureTagId(record.F2Feature, out fReqParam[1].FeatureId);
			_getFeatureTagId(record.F2FeatureOR, out fReqParam[1].FeatureIdOr);

			fReqIsNotNull[2] = Int32.TryParse(record.F3Qty, out fReqParam[2].Quantity);
			_getAllowReuse(record.F3AllowReuse, out fReqParam[2].AllowReuse);
			_getBrandCollectionOrDeal(false, record.F3Brand, out fReqParam[2].BrandId, out fReqParam[2].CollectionId, out fReqParam[2].DealId);
			_getBrandCollectionOrDeal(false, record.F3BrandOR, out fReqParam[2].BrandIdOr, out fReqParam[2].CollectionIdOr, out fReqParam[2].DealIdOr);
			_getIsAwardItem(record.F3isaward, out fReqParam[2].IsAwardItem);
			_getMetaCategory(record.F3Meta, out fReqParam[2].MetaCategoryId);
			_getMetaCategory(record.F3MetaOR, out fReqParam[2].MetaCategoryIdOr);
			_getCategory(record.F3CatSub, out fReqParam[2].CategoryId);
			_getCategory(record.F3CatSubOR, out fReqParam[2].CategoryIdOr);
			_getItemIDwithProductOrYouCust(record.F3Item, out fReqParam[2].ItemId);
			_getItemIDwithProductOrYouCust(record.F3ItemOR, out fReqParam[2].ItemIdOr);
			_getPoseId(record.F3Pose, out fReqParam[2].PoseId);
			_getPoseId(record.F3PoseOR, out fReqParam[2].PoseIdOr);
			_getExpressionId(record.F3Expression, out fReqParam[2].ExpressionId);
			_getExpressionId(record.F3ExpressionOR, out fReqParam[2].ExpressionIdOr);
			_getColorTagId(record.F3Color, out fReqParam[2].ColorId);
			_getColorTagId(record.F3ColorOR, out fReqParam[2].ColorIdOr);
			_getFeatureTagId(record.F3Feature, out fReqParam[2].FeatureId);
			_getFeatureTagId(record.F3FeatureOR, out fReqParam[2].FeatureIdOr);

			fReqIsNotNull[3] = Int32.TryParse(record.F4Qty, out fReqParam[3].Quantity);
			_getAllowReuse(record.F4AllowReuse, out fReqParam[3].AllowReuse);
			_getBrandCollectionOrDeal(false, record.F4Brand, out fReqParam[3].BrandId, out fReqParam[3].CollectionId, out fReqParam[3].DealId);
			_getBrandCollectionOrDeal(false, record.F4BrandOR, out fReqParam[3].BrandIdOr, out fReqParam[3].CollectionIdOr, out fReqParam[3].DealIdOr);
			_getIsAwardItem(record.F4isaward, out fReqParam[3].IsAwardItem);
			_getMetaCategory(record.F4Meta, out fReqParam[3].MetaCategoryId);
			_getMetaCategory(record.F4MetaOR, out fReqParam[3].MetaCategoryIdOr);
			_getCategory(record.F4CatSub, out fReqParam[3].CategoryId);
			_getCategory(record.F4CatSubOR, out fReqParam[3].CategoryIdOr);
			_getItemIDwithProductOrYouCust(record.F4Item, out fReqParam[3].ItemId);
			_getItemIDwithProductOrYouCust(record.F4ItemOR, out fReqParam[3].ItemIdOr);
			_getPoseId(record.F4Pose, out fReqParam[3].PoseId);
			_getPoseId(record.F4PoseOR, out fReqParam[3].PoseIdOr);
			_getExpressionId(record.F4Expression, out fReqParam[3].ExpressionId);
			_getExpressionId(record.F4ExpressionOR, out fReqParam[3].ExpressionIdOr);
			_getColorTagId(record.F4Color, out fReqParam[3].ColorId);
			_getColorTagId(record.F4ColorOR, out fReqParam[3].ColorIdOr);
			_getFeatureTagId(record.F4Feature, out fReqParam[3].FeatureId);
			_getFeatureTagId(record.F4FeatureOR, out fReqParam[3].FeatureIdOr);

			//bssm
			bssmReqIsNotNull[0] = Int32.TryParse(record.B1SSMQty, out bssmReqParam[0].Quantity);
			bssmReqParam[0].Type = record.B1SSMType;
			Int32.TryParse(record.B1SSMMannequinQty, out bssmReqParam[0].MannequinQuantity);
			Int32.TryParse(record.B1SSMStockQty, out bssmReqParam[0].StockQuantity);
			_getUnique(record.Req1NeedUnique, out bssmReqParam[0].NeedUnique);
			Int32.TryParse(record.B1SSMStaffQty, out bssmReqParam[0].StaffQuantity);
			_getFurnitureId(record.B1SSMMannequinID, out bssmReqParam[0].MannequinId);
			_getBrandCollectionOrDeal(false, record.B1SSMBrand, out bssmReqParam[0].BrandId, out bssmReqParam[0].CollectionId, out bssmReqParam[0].DealId);
			_getBrandCollectionOrDeal(false, record.B1SSMBrandOR, out bssmReqParam[0].BrandIdOr, out bssmReqParam[0].CollectionIdOr, out bssmReqParam[0].DealIdOr);
			_getIsAwardItem(record.B1SSMisaward, out bssmReqParam[0].IsAwardItem);
			_getMetaCategory(record.B1SSMMeta, out bssmReqParam[0].MetaCategoryId);
			_getMetaCategory(record.B1SSMMetaOR, out bssmReqParam[0].MetaCategoryIdOr);
			_getCategory(record.B1SSMCatSub, out bssmReqParam[0].CategoryId);
			_getCategory(record.B1SSMCatSubOR, out bssmReqParam[0].CategoryIdOr);
			_getItemIDwithProductOrYouCust(record.B1SSMItem, out bssmReqParam[0].ItemId);
			_getItemIDwithProductOrYouCust(record.B1SSMItemOR, out bssmReqParam[0].ItemIdOr);
			_getColorTagId(record.B1SSMColor, out bssmReqParam[0].ColorId);
			_getColorTagId(record.B1SSMColorOR, out bssmReqParam[0].ColorIdOr);
			_getFeatureTagId(record.B1SSMFeature, out bssmReqParam[0].FeatureId);
			_getFeatureTagId(record.B1SSMFeatureOR, out bssmReqParam[0].FeatureIdOr);

			bssmReqIsNotNull[1] = Int32.TryParse(record.B2SSMQty, out bssmReqParam[1].Quantity);
			bssmReqParam[1].Type = record.B2SSMType;
			Int32.TryParse(record.B2SSMMannequinQty, out bssmReqParam[1].MannequinQuantity);
			Int32.TryParse(record.B2SSMStockQty, out bssmReqParam[1].StockQuantity);
			_getUnique(record.Req2NeedUnique, out bssmReqParam[1].NeedUnique);
			Int32.TryParse(record.B2SSMStaffQty, out bssmReqParam[1].StaffQuantity);
			_getFurnitureId(record.B2SSMMannequinID, out bssmReqParam[1].MannequinId);
			_getBrandCollectionOrDeal(false, record.B2SSMBrand, out bssmReqParam[1].BrandId, out bssmReqParam[1].CollectionId, out bssmReqParam[1].DealId);
			_getBrandCollectionOrDeal(false, record.B2SSMBrandOR, out bssmReqParam[1].BrandIdOr, out bssmReqParam[1].CollectionIdOr, out bssmReqParam[1].DealIdOr);
			_getIsAwardItem(record.B2SSMisaward, out bssmReqParam[1].IsAwardItem);
			_getMetaCategory(record.B2SSMMeta, out bssmReqParam[1].MetaCategoryId);
			_getMetaCategory(record.B2SSMMetaOR, out bssmReqParam[1].MetaCategoryIdOr);
			_getCategory(record.B2SSMCatSub, out bssmReqParam[1].CategoryId);
			_getCategory(record.B2SSMCatSubOR, out bssmReqParam[1].CategoryIdOr);
			_getItemIDwithProductOrYouCust(record.B2SSMItem, out bssmReqParam[1].ItemId);
			_getItemIDwithProductOrYouCust(record.B2SSMItemOR, out bssmReqParam[1].ItemIdOr);
			_getColorTagId(record.B2SSMColor, out bssmReqParam[1].ColorId);
			_getColorTagId(record.B2SSMColorOR, out bssmReqParam[1].ColorIdOr);
			_getFeatureTagId(record.B2SSMFeature, out bssmReqParam[1].FeatureId);
			_getFeatureTagId(record.B2SSMFeatureOR, out bssmReqParam[1].FeatureIdOr);

			bssmReqIsNotNull[2] = Int32.TryParse(record.B3SSMQty, out bssmReqParam[2].Quantity);
			bssmReqParam[2].Type = record.B3SSMType;
			Int32.TryParse(record.B3SSMMannequinQty, out bssmReqParam[2].MannequinQuantity);
			Int32.TryParse(record.B3SSMStockQty, out bssmReqParam[2].StockQuantity);
			_getUnique(record.Req3NeedUnique, out bssmReqParam[2].NeedUnique);
			Int32.TryParse(record.B3SSMStaffQty, out bssmReqParam[2].StaffQuantity);
			_getFurnitureId(record.B3SSMMannequinID, out bssmReqParam[2].MannequinId);
			_getBrandCollectionOrDeal(false, record.B3SSMBrand, out bssmReqParam[2].BrandId, out bssmReqParam[2].CollectionId, out bssmReqParam[2].DealId);
			_getBrandCollectionOrDeal(false, record.B3SSMBrandOR, out bssmReqParam[2].BrandIdOr, out bssmReqParam[2].CollectionIdOr, out bssmReqParam[2].DealIdOr);
			_getIsAwardItem(record.B3SSMisaward, out bssmReqParam[2].IsAwardItem);
			_getMetaCategory(record.B3SSMMeta, out bssmReqParam[2].MetaCategoryId);
			_getMetaCategory(record.B3SSMMetaOR, out bssmReqParam[2].MetaCategoryIdOr);
			_getCategory(record.B3SSMCatSub, out bssmReqParam[2].CategoryId);
			_getCategory(record.B3SSMCatSubOR, out bssmReqParam[2].CategoryIdOr);
			_getItemIDwithProductOrYouCust(record.B3SSMItem, out bssmReqParam[2].ItemId);
			_getItemIDwithProductOrYouCust(record.B3SSMItemOR, out bssmReqParam[2].ItemIdOr);
			_getColorTagId(record.B3SSMColor, out bssmReqParam[2].ColorId);
			_getColorTagId(record.B3SSMColorOR, out bssmReqParam[2].ColorIdOr);
			_getFeatureTagId(record.B3SSMFeature, out bssmReqParam[2].FeatureId);
			_getFeatureTagId(record.B3SSMFeatureOR, out bssmReqParam[2].FeatureIdOr);

			bssmReqIsNotNull[3] = Int32.TryParse(record.B4SSMQty, out bssmReqParam[3].Quantity);
			bssmReqParam[3].Type = record.B4SSMType;
			Int32.TryParse(record.B4SSMMannequinQty, out bssmReqParam[3].MannequinQuantity);
			Int32.TryParse(record.B4SSMStockQty, out bssmReqParam[3].StockQuantity);
			_getUnique(record.Req4NeedUnique, out bssmReqParam[3].NeedUnique);
			Int32.TryParse(record.B4SSMStaffQty, out bssmReqParam[3].StaffQuantity);
			_getFurnitureId(record.B4SSMMannequinID, out bssmReqParam[3].MannequinId);
			_getBrandCollectionOrDeal(false, record.B4SSMBrand, out bssmReqParam[3].BrandId, out bssmReqParam[3].CollectionId, out bssmReqParam[3].DealId);
			_getBrandCollectionOrDeal(false, record.B4SSMBrandOR, out bssmReqParam[3].BrandIdOr, out bssmReqParam[3].CollectionIdOr, out bssmReqParam[3].DealIdOr);
			_getIsAwardItem(record.B4SSMisaward, out bssmReqParam[3].IsAwardItem);
			_getMetaCategory(record.B4SSMMeta, out bssmReqParam[3].MetaCategoryId);
			_getMetaCategory(record.B4SSMMetaOR, out bssmReqParam[3].MetaCategoryIdOr);
			_getCategory(record.B4SSMCatSub, out bssmReqParam[3].CategoryId);
			_getCategory(record.B4SSMCatSubOR, out bssmReqParam[3].CategoryIdOr);
			_getItemIDwithProductOrYouCust(record.B4SSMItem, out bssmReqParam[3].ItemId);
			_getItemIDwithProductOrYouCust(record.B4SSMItemOR, out bssmReqParam[3].ItemIdOr);
			_getColorTagId(record.B4SSMColor, out bssmReqParam[3].ColorId);
			_getColorTagId(record.B4SSMColorOR, out bssmReqParam[3].ColorIdOr);
			_getFeatureTagId(record.B4SSMFeature, out bssmReqParam[3].FeatureId);
			_getFeatureTagId(record.B4SSMFeatureOR, out bssmReqParam[3].FeatureIdOr);

			//btq
			btqReqIsNotNull[0] = Int32.TryParse(record.B1Qty, out btqReqParam[0].Qty);
			_getUnique(record.Req1NeedUnique, out btqReqParam[0].NeedUnique);
			_getBoutique(record.B1Boutique, out btqReqParam[0].BoutiqueId);
			_getBoutique(record.B1BoutiqueOR, out btqReqParam[0].BoutiqueIdOr);
			_getMetaCategory(record.B1Meta, out btqReqParam[0].MetaCategoryId);
			_getBrandCollectionOrDeal(IsFurnitureTypeMetaCategory(record.B1Meta), record.B1Brand, out btqReqParam[0].BrandId, out btqReqParam[0].CollectionId, out btqReqParam[0].DealId);
			_getBrandCollectionOrDeal(IsFurnitureTypeMetaCategory(record.B1Meta), record.B1BrandOR, out btqReqParam[0].BrandIdOr, out btqReqParam[0].CollectionIdOr, out btqReqParam[0].DealIdOr);
			_getFurnitureTypeId(record.B1CatSub, out btqReqParam[0].CategoryId);
			_getFurnitureTypeId(record.B1CatSubOR, out btqReqParam[0].CategoryIdOr);
			_getFurnitureId(record.B1Furni, out btqReqParam[0].FurnitureId);
			_getFurnitureId(record.B1FurniOR, out btqReqParam[0].FurnitureIdOr);
			_getWallpaperId(record.B1Wall, out btqReqParam[0].WallpaperId);
			_getWallpaperId(record.B1WallOR, out btqReqParam[0].WallpaperIdOr);
			_getFloorTileId(record.B1Tile, out btqReqParam[0].FloorTileId);
			_getFloorTileId(record.B1TileOR, out btqReqParam[0].FloorTileIdOr);
			_getColorTagId(record.B1Color, out btqReqParam[0].ColorId);
			_getColorTagId(record.B1ColorOR, out btqReqParam[0].ColorIdOr);
			_getFeatureTagId(record.B1Feature, out btqReqParam[0].FeatureId);
			_getFeatureTagId(record.B1FeatureOR, out btqReqParam[0].FeatureIdOr);

			btqReqIsNotNull[1] = Int32.TryParse(record.B2Qty, out btqReqParam[1].Qty);
			_getUnique(record.Req2NeedUnique, out btqReqParam[1].NeedUnique);
			_getBoutique(record.B2Boutique, out btqReqParam[1].BoutiqueId);
			_getBoutique(record.B2BoutiqueOR, out btqReqParam[1].BoutiqueIdOr);
			_getMetaCategory(record.B2Meta, out btqReqParam[1].MetaCategoryId);
			_getBrandCollectionOrDeal(IsFurnitureTypeMetaCategory(record.B2Meta), record.B2Brand, out btqReqParam[1].BrandId, out btqReqParam[1].CollectionId, out btqReqParam[1].DealId);
			_getBrandCollectionOrDeal(IsFurnitureTypeMetaCategory(record.B2Meta), record.B2BrandOR, out btqReqParam[1].BrandIdOr, out btqReqParam[1].CollectionIdOr, out btqReqParam[1].DealIdOr);
			_getFurnitureTypeId(record.B2CatSub, out btqReqParam[1].CategoryId);
			_getFurnitureTypeId(record.B2CatSubOR, out btqReqParam[1].CategoryIdOr);
			_getFurnitureId(record.B2Furni, out btqReqParam[1].FurnitureId);
			_getFurnitureId(record.B2FurniOR, out btqReqParam[1].FurnitureIdOr);
			_getWallpaperId(record.B2Wall, out btqReqParam[1].WallpaperId);
			_getWallpaperId(record.B2WallOR, out btqReqParam[1].WallpaperIdOr);
			_getFloorTileId(record.B2Tile, out btqReqParam[1].FloorTileId);
			_getFloorTileId(record.B2TileOR, out btqReqParam[1].FloorTileIdOr);
			_getColorTagId(record.B2Color, out btqReqParam[1].ColorId);
			_getColorTagId(record.B2ColorOR, out btqReqParam[1].ColorIdOr);
			_getFeatureTagId(record.B2Feature, out btqReqParam[1].FeatureId);
			_getFeatureTagId(record.B2FeatureOR, out btqReqParam[1].FeatureIdOr);

			btqReqIsNotNull[2] = Int32.TryParse(record.B3Qty, out btqReqParam[2].Qty);
			_getUnique(record.Req3NeedUnique, out btqReqParam[2].NeedUnique);
			_getBoutique(record.B3Boutique, out btqReqParam[2].BoutiqueId);
			_getBoutique(record.B3BoutiqueOR, out btqReqParam[2].BoutiqueIdOr);
			_getMetaCategory(record.B3Meta, out btqReqParam[2].MetaCategoryId);
			_getBrandCollectionOrDeal(IsFurnitureTypeMetaCategory(record.B3Meta), record.B3Brand, out btqReqParam[2].BrandId, out btqReqParam[2].CollectionId, out btqReqParam[2].DealId);
			_getBrandCollectionOrDeal(IsFurnitureTypeMetaCategory(record.B3Meta), record.B3BrandOR, out btqReqParam[2].BrandIdOr, out btqReqParam[2].CollectionIdOr, out btqReqParam[2].DealIdOr);
			_getFurnitureTypeId(record.B3CatSub, out btqReqParam[2].CategoryId);
			_getFurnitureTypeId(record.B3CatSubOR, out btqReqParam[2].CategoryIdOr);
			_getFurnitureId(record.B3Furni, out btqReqParam[2].FurnitureId);
			_getFurnitureId(record.B3FurniOR, out btqReqParam[2].FurnitureIdOr);
			_getWallpaperId(record.B3Wall, out btqReqParam[2].WallpaperId);
			_getWallpaperId(record.B3WallOR, out btqReqParam[2].WallpaperIdOr);
			_getFloorTileId(record.B3Tile, out btqReqParam[2].FloorTileId);
			_getFloorTileId(record.B3TileOR, out btqReqParam[2].FloorTileIdOr);
			_getColorTagId(record.B3Color, out btqReqParam[2].ColorId);
			_getColorTagId(record.B3ColorOR, out btqReqParam[2].ColorIdOr);
			_getFeatureTagId(record.B3Feature, out btqReqParam[2].FeatureId);
			_getFeatureTagId(record.B3FeatureOR, out btqReqParam[2].FeatureIdOr);

			btqReqIsNotNull[3] = Int32.TryParse(record.B4Qty, out btqReqParam[3].Qty);
			_getUnique(record.Req4NeedUnique, out btqReqParam[3].NeedUnique);
			_getBoutique(record.B4Boutique, out btqReqParam[3].BoutiqueId);
			_getBoutique(record.B4BoutiqueOR, out btqReqParam[3].BoutiqueIdOr);
			_getMetaCategory(record.B4Meta, out btqReqParam[3].MetaCategoryId);
			_getBrandCollectionOrDeal(IsFurnitureTypeMetaCategory(record.B4Meta), record.B4Brand, out btqReqParam[3].BrandId, out btqReqParam[3].CollectionId, out btqReqParam[3].DealId);
			_getBrandCollectionOrDeal(IsFurnitureTypeMetaCategory(record.B4Meta), record.B4BrandOR, out btqReqParam[3].BrandIdOr, out btqReqParam[3].CollectionIdOr, out btqReqParam[3].DealIdOr);
			_getFurnitureTypeId(record.B4CatSub, out btqReqParam[3].CategoryId);
			_getFurnitureTypeId(record.B4CatSubOR, out btqReqParam[3].CategoryIdOr);
			_getFurnitureId(record.B4Furni, out btqReqParam[3].FurnitureId);
			_getFurnitureId(record.B4FurniOR, out btqReqParam[3].FurnitureIdOr);
			_getWallpaperId(record.B4Wall, out btqReqParam[3].WallpaperId);
			_getWallpaperId(record.B4WallOR, out btqReqParam[3].WallpaperIdOr);
			_getFloorTileId(record.B4Tile, out btqReqParam[3].FloorTileId);
			_getFloorTileId(record.B4TileOR, out btqReqParam[3].FloorTileIdOr);
			_getColorTagId(record.B4Color, out btqReqParam[3].ColorId);
			_getColorTagId(record.B4ColorOR, out btqReqParam[3].ColorIdOr);
			_getFeatureTagId(record.B4Feature, out btqReqParam[3].FeatureId);
			_getFeatureTagId(record.B4FeatureOR, out btqReqParam[3].FeatureIdOr);

			int i;

			for (i = 0; i < 4; i++)
			{
				fReqIsNotNull[i] = !(fReqParam[i].Quantity == 0 &&
				                     fReqParam[i].BrandId == 0 && fReqParam[i].BrandIdOr == 0 &&
				                     fReqParam[i].CollectionId == 0 && fReqParam[i].CollectionIdOr == 0 &&
				                     fReqParam[i].DealId == 0 && fReqParam[i].DealIdOr == 0 &&
				                     !fReqParam[i].IsAwardItem &&
				                     fReqParam[i].MetaCategoryId == 0 && fReqParam[i].MetaCategoryIdOr == 0 &&
				                     fReqParam[i].CategoryId == 0 && fReqParam[i].CategoryIdOr == 0 &&
				                     fReqParam[i].ItemId == 0 && fReqParam[i].ItemIdOr == 0 &&
				                     fReqParam[i].PoseId == 0 && fReqParam[i].PoseIdOr == 0 &&
				                     fReqParam[i].ExpressionId == 0 && fReqParam[i].ExpressionIdOr == 0 &&
				                     fReqParam[i].ColorId == 0 && fReqParam[i].ColorIdOr == 0 &&
				                     fReqParam[i].FeatureId == 0 && fReqParam[i].FeatureIdOr == 0);


				bssmReqIsNotNull[i] = !(bssmReqParam[i].Type == null && bssmReqParam[i].TypeId == 0 && bssmReqParam[i].StaffQuantity == 0 && bssmReqParam[i].StockQuantity == 0 && bssmReqParam[i].MannequinQuantity == 0 && bssmReqParam[i].MannequinId == 0 &&
				                 bssmReqParam[i].Quantity == 0 && bssmReqParam[i].BrandId == 0 && bssmReqParam[i].BrandIdOr == 0 && bssmReqParam[i].CollectionId == 0 && bssmReqParam[i].CollectionIdOr == 0 && bssmReqParam[i].DealId == 0 && bssmReqParam[i].DealIdOr == 0 && !bssmReqParam[i].IsAwardItem &&
				                 bssmReqParam[i].MetaCategoryId == 0 && bssmReqParam[i].MetaCategoryIdOr == 0 && bssmReqParam[i].CategoryId == 0 && bssmReqParam[i].CategoryIdOr == 0 && bssmReqParam[i].ItemId == 0 && bssmReqParam[i].ItemIdOr == 0 &&
				                 bssmReqParam[i].ColorId == 0 && bssmReqParam[i].ColorIdOr == 0 && bssmReqParam[i].FeatureId == 0 && bssmReqParam[i].FeatureIdOr == 0);

				btqReqIsNotNull[i] = !(btqReqParam[i].MetaCategoryId == 0 && btqReqParam[i].Qty == 0 && btqReqParam[i].BoutiqueId == 0 && btqReqParam[i].BoutiqueIdOr == 0 && btqReqParam[i].BrandId == 0 && btqReqParam[i].BrandIdOr == 0 && btqReqParam[i].CollectionId == 0 && btqReqParam[i].CollectionIdOr == 0 && btqReqParam[i].DealId == 0 && btqReqParam[i].DealIdOr == 0 &&
				                 btqReqParam[i].CategoryId == 0 && btqReqParam[i].CategoryIdOr == 0 && btqReqParam[i].FurnitureId == 0 && btqReqParam[i].FurnitureIdOr == 0 && btqReqParam[i].WallpaperId == 0 && btqReqParam[i].WallpaperIdOr == 0 && btqReqParam[i].FloorTileId == 0 && btqReqParam[i].FloorTileIdOr == 0 &&
				                 btqReqParam[i].ColorId == 0 && btqReqParam[i].ColorIdOr == 0 && btqReqParam[i].FeatureId == 0 && btqReqParam[i].FeatureIdOr == 0);
			}


			//autheutic
			var htaConHere = 0;
			bool isAuthenticFashion = false;
			for ( int z = 0; z < 4; z++)
			{
				htaConHere = 0;

				var authenticReq = new ContestRequirement();
				authenticReq.ContestId = contestId;
				authenticReq.Message = fReqMessage[z];
				if (fReqIsNotNull[z])
				{
					authenticReq.RequirementType = "FashionDressStaff";
					authenticReq.Quantity = fReqParam[z].Quantity;
					authenticReq.AllowReuse = fReqParam[z].AllowReuse;
					authenticReq.MetaCategoryId = fReqParam[z].MetaCategoryId;
					authenticReq.MetaCategoryIdOr = fReqParam[z].MetaCategoryIdOr;

					authenticReq.Create();

					if (fReqParam[z].BrandId > 0 || fReqParam[z].BrandIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Brand";
						content.IntValue = fReqParam[z].BrandId;
						content.IntValueOr = fReqParam[z].BrandIdOr;
						content.Create();
						htaConHere++;
					}
					if (fReqParam[z].CollectionId > 0 || fReqParam[z].CollectionIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Collection";
						content.IntValue = fReqParam[z].CollectionId;
						content.IntValueOr = fReqParam[z].CollectionIdOr;
						content.Create();
						htaConHere++;
					}
					if (fReqParam[z].DealId > 0 || fReqParam[z].DealIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Deal";
						content.IntValue = fReqParam[z].DealId;
						content.IntValueOr = fReqParam[z].DealIdOr;
						content.Create();
						htaConHere++;
					}

					if (fReqParam[z].CategoryId > 0 || fReqParam[z].CategoryIdOr > 0)
					{
						if (fReqParam[z].PoseId == 0)
						{
							var content = new ContestRequirementContent();
							content.ContestRequirementId = authenticReq.ContestRequirementId;
							content.Label = "Type";
							content.IntValue = fReqParam[z].CategoryId;
							content.IntValueOr = fReqParam[z].CategoryIdOr;
							content.Create();
							htaConHere++;
						}
					}
					if (fReqParam[z].IsAwardItem)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "AwardItem";
						content.Create();
						htaConHere++;
					}
					if (fReqParam[z].ItemId > 0 || fReqParam[z].ItemIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "SpecificItem";
						content.IntValue = fReqParam[z].ItemId;
						content.IntValueOr = fReqParam[z].ItemIdOr;
						content.Create();
						htaConHere++;

						if (authenticReq.Quantity != 1 && authenticReq.Quantity != -1)
						{

							Debug.LogError(contestId + "|" + authenticReq.Message + ": Have specific item but Quantity != 1");
						}
					}
					if (fReqParam[z].PoseId > 0 || fReqParam[z].PoseIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "SpecificPose";
						content.IntValue = fReqParam[z].PoseId;
						content.IntValueOr = fReqParam[z].PoseIdOr;
						content.Create();
						htaConHere++;

						if (authenticReq.Quantity != 1 && authenticReq.Quantity != -1)
						{
							Debug.LogError(contestId + "|" + authenticReq.Message + ": Have specific pose but Quantity != 1");
						}
					}
					if (fReqParam[z].ExpressionId > 0 || fReqParam[z].ExpressionIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "SpecificExpression";
						content.IntValue = fReqParam[z].ExpressionId;
						content.IntValueOr = fReqParam[z].ExpressionIdOr;
						content.Create();
						htaConHere++;

						if (authenticReq.Quantity != 1 && authenticReq.Quantity != -1)
						{
							Debug.LogError(contestId + "|" + authenticReq.Message + ": Have specific expression but Quantity != 1");
						}
					}
					if (fReqParam[z].ColorId > 0 || fReqParam[z].ColorIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Color";
						content.IntValue = fReqParam[z].ColorId;
						content.IntValueOr = fReqParam[z].ColorIdOr;
						content.Create();
						htaConHere++;
					}
					if (fReqParam[z].FeatureId > 0 || fReqParam[z].FeatureIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "feature";
						content.IntValue = fReqParam[z].FeatureId;
						content.IntValueOr = fReqParam[z].FeatureIdOr;
						content.Create();
						htaConHere++;
					}
				}
				else if (bssmReqIsNotNull[z])
				{
					//bssm
					switch (bssmReqParam[z].Type)
					{
					case "Stock":
						authenticReq.RequirementType = "BoutiqueStockItem";
						authenticReq.Quantity = bssmReqParam[z].StockQuantity;
						break;
					case "Staff":
						authenticReq.RequirementType = "BoutiqueDressStaff";
						authenticReq.Quantity = bssmReqParam[z].Quantity;
						authenticReq.DressupQuantity = bssmReqParam[z].StaffQuantity;
						if (authenticReq.Quantity == 0 || authenticReq.DressupQuantity == 0)
							Debug.LogError(String.Format("Contest id : {2} Staff Quantity/DressupQuantity is zero: Quantity: {0}, DressupQuantity: {1}",authenticReq.Quantity, authenticReq.DressupQuantity, authenticReq.ContestId));
						break;
					case "Mannequin":
						authenticReq.RequirementType = "BoutiqueMannequin";
						authenticReq.Quantity = bssmReqParam[z].Quantity;
						authenticReq.DressupQuantity = bssmReqParam[z].MannequinQuantity;
						if (authenticReq.Quantity == 0 || authenticReq.DressupQuantity == 0)
							Debug.LogError(String.Format("Contest id : {2} Mannequin Quantity/DressupQuantity is zero: Quantity: {0}, DressupQuantity: {1}",authenticReq.Quantity, authenticReq.DressupQuantity, authenticReq.ContestId));
						break;
					default:
						Debug.LogError("Contest id"+authenticReq.ContestId+" : Invalid BSSM Requirement");
						break;
					}
					authenticReq.NeedUnique = bssmReqParam[z].NeedUnique;
					authenticReq.MetaCategoryId = bssmReqParam[z].MetaCategoryId;
					authenticReq.MetaCategoryIdOr = bssmReqParam[z].MetaCategoryIdOr;
					authenticReq.MannequinId = bssmReqParam[z].MannequinId;
					authenticReq.AllowReuse = true;

					authenticReq.Create();

					if (bssmReqParam[z].BrandId > 0 || bssmReqParam[z].BrandIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Brand";
						content.IntValue = bssmReqParam[z].BrandId;
						content.IntValueOr = bssmReqParam[z].BrandIdOr;
						content.Create();
						htaConHere++;
					}
					if (bssmReqParam[z].CollectionId > 0 || bssmReqParam[z].CollectionIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Collection";
						content.IntValue = bssmReqParam[z].CollectionId;
						content.IntValueOr = bssmReqParam[z].CollectionIdOr;
						content.Create();
						htaConHere++;
					}
					if (bssmReqParam[z].DealId > 0 || bssmReqParam[z].DealIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Deal";
						content.IntValue = bssmReqParam[z].DealId;
						content.IntValueOr = bssmReqParam[z].DealIdOr;
						content.Create();
						htaConHere++;
					}
					if (bssmReqParam[z].CategoryId > 0 || bssmReqParam[z].CategoryIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Type";
						content.IntValue = bssmReqParam[z].CategoryId;
						content.IntValueOr = bssmReqParam[z].CategoryIdOr;
						content.Create();
						htaConHere++;
					}
					if (bssmReqParam[z].IsAwardItem)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "AwardItem";
						content.Create();
						htaConHere++;
					}
					if (bssmReqParam[z].ItemId > 0 || bssmReqParam[z].ItemIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "SpecificItem";
						content.IntValue = bssmReqParam[z].ItemId;
						content.IntValueOr = bssmReqParam[z].ItemIdOr;
						content.Create();
						htaConHere++;

						if (authenticReq.Quantity != 1 && bssmReqParam[z].Type != "Stock")
						{
							Debug.LogError(contestId + "|" + authenticReq.Message + ": Have specific item but Quantity != 1");
						}
					}
					if (bssmReqParam[z].ColorId > 0 || bssmReqParam[z].ColorIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Color";
						content.IntValue = bssmReqParam[z].ColorId;
						content.IntValueOr = bssmReqParam[z].ColorIdOr;
						content.Create();
						htaConHere++;
					}
					if (bssmReqParam[z].FeatureId > 0 || bssmReqParam[z].FeatureIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "feature";
						content.IntValue = bssmReqParam[z].FeatureId;
						content.IntValueOr = bssmReqParam[z].FeatureIdOr;
						content.Create();
						htaConHere++;
					}
				}
				else if (btqReqIsNotNull[z])
				{
					authenticReq.RequirementType = "BoutiqueFurniture";
					authenticReq.Quantity = btqReqParam[z].Qty;
					authenticReq.NeedUnique = btqReqParam[z].NeedUnique;
					authenticReq.MetaCategoryId = btqReqParam[z].MetaCategoryId;
					authenticReq.BoutiqueId = btqReqParam[z].BoutiqueId;
					authenticReq.BoutiqueIdOr = btqReqParam[z].BoutiqueIdOr;
					authenticReq.AllowReuse = true;

					authenticReq.Create();

					if (btqReqParam[z].BrandId > 0 || btqReqParam[z].BrandIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Brand";
						content.IntValue = btqReqParam[z].BrandId;
						content.IntValueOr = btqReqParam[z].BrandIdOr;
						content.Create();
						htaConHere++;
					}
					if (btqReqParam[z].CollectionId > 0 || btqReqParam[z].CollectionIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Collection";
						content.IntValue = btqReqParam[z].CollectionId;
						content.IntValueOr = btqReqParam[z].CollectionIdOr;
						content.Create();
						htaConHere++;
					}
					if (btqReqParam[z].DealId > 0 || btqReqParam[z].DealIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Deal";
						content.IntValue = btqReqParam[z].DealId;
						content.IntValueOr = btqReqParam[z].DealIdOr;
						content.Create();
						htaConHere++;
					}
					if (btqReqParam[z].CategoryId > 0 || btqReqParam[z].CategoryIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Type";
						content.IntValue = btqReqParam[z].CategoryId;
						content.IntValueOr = btqReqParam[z].CategoryIdOr;
						content.Create();
						htaConHere++;
					}
					if (btqReqParam[z].FurnitureId > 0 || btqReqParam[z].FurnitureIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Furniture";
						content.IntValue = btqReqParam[z].FurnitureId;
						content.IntValueOr = btqReqParam[z].FurnitureIdOr;
						content.Create();
						htaConHere++;
					}
					if (btqReqParam[z].FloorTileId > 0 || btqReqParam[z].FloorTileIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "FloorTile";
						content.IntValue = btqReqParam[z].FloorTileId;
						content.IntValueOr = btqReqParam[z].FloorTileIdOr;
						content.Create();
						htaConHere++;
					}
					if (btqReqParam[z].WallpaperId > 0 || btqReqParam[z].WallpaperIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Wallpaper";
						content.IntValue = btqReqParam[z].WallpaperId;
						content.IntValueOr = btqReqParam[z].WallpaperIdOr;
						content.Create();
						htaConHere++;
					}
					if (btqReqParam[z].ColorId > 0 || btqReqParam[z].ColorIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "Color";
						content.IntValue = btqReqParam[z].ColorId;
						content.IntValueOr = btqReqParam[z].ColorIdOr;
						content.Create();
						htaConHere++;
					}
					if (btqReqParam[z].FeatureId > 0 || btqReqParam[z].FeatureIdOr > 0)
					{
						var content = new ContestRequirementContent();
						content.ContestRequirementId = authenticReq.ContestRequirementId;
						content.Label = "feature";
						content.IntValue = btqReqParam[z].FeatureId;
						content.IntValueOr = btqReqParam[z].FeatureIdOr;
						content.Create();
						htaConHere++;
					}
				}

				if (htaConHere == 0)
				{

					isAuthenticFashion = true;
				}
			}



			if (isAuthenticFashion)
			{
				var requirements = Connection.Table<ContestRequirement>().Where(x => x.ContestId == contestId).ToList();

				var deleteAuth = false;
				string messageAuth = string.Empty;
				foreach (var req in requirements)
				{

					int reqContentCount = Connection.Table<ContestRequirementContent>().Where(x => x.ContestRequirementId == req.ContestRequirementId).Count();

					if (reqContentCount == 0 && req.MetaCategoryId == 0 && req.MetaCategoryIdOr == 0)
					{
						messageAuth += req.ContestId+" Incomplete requirements found: "+req.Message+"\n";
						messageAuth+= string.Format("Quantity: {0}, Dressup Quantity: {1}, BoutiqueId: {2} OR {3}, MetaCategoryId: {4} OR {5}",req.Quantity, req.DressupQuantity, req.BoutiqueId, req.BoutiqueIdOr, req.MetaCategoryId, req.MetaCategoryIdOr)+"\n";
						deleteAuth = true;
					}
				}

				if (requirements.Count == 0 || deleteAuth)
				{
					string strM = string.Empty;

					for (var m = 0; m < 4; m++)
					{
						
						if (fReqIsNotNull[m])
						{
							strM += "\n\n FashionRequirement " + (m + 1);
							strM += "\nQuantity: " + fReqParam[m].Quantity;
							strM += "\nBrandId: " + fReqParam[m].BrandId;
							strM += "\nBrandIdOr: " + fReqParam[m].BrandIdOr;
							strM += "\nCollectionId: " + fReqParam[m].CollectionId;
							strM += "\nCollectionIdOr: " + fReqParam[m].CollectionIdOr;
							strM += "\nDealId: " + fReqParam[m].DealId;
							strM += "\nDealIdOr: " + fReqParam[m].DealIdOr;
							strM += "\nIsAwardItem: " + fReqParam[m].IsAwardItem;
							strM += "\nMetaCategoryId: " + fReqParam[m].MetaCategoryId;
							strM += "\nMetaCategoryIdOr: " + fReqParam[m].MetaCategoryIdOr;
							strM += "\nCategoryId: " + fReqParam[m].CategoryId;
							strM += "\nCategoryIdOr: " + fReqParam[m].CategoryIdOr;
							strM += "\nItemId: " + fReqParam[m].ItemId;
							strM += "\nItemIdOr: " + fReqParam[m].ItemIdOr;
							strM += "\nPoseId: " + fReqParam[m].PoseId;
							strM += "\nPoseIdOr: " + fReqParam[m].PoseIdOr;
							strM += "\nExpressionId: " + fReqParam[m].ExpressionId;
							strM += "\nExpressionIdOr: " + fReqParam[m].ExpressionIdOr;
							strM += "\nColorId: " + fReqParam[m].ColorId;
							strM += "\nColorIdOr: " + fReqParam[m].ColorIdOr;
							strM += "\nFeatureId: " + fReqParam[m].FeatureId;
							strM += "\nFeatureIdOr: " + fReqParam[m].FeatureIdOr;
						}

						if (bssmReqIsNotNull[m])
						{
							strM += "\n\n BSSMRequirement " + (m + 1);
							strM += "\nType: " + bssmReqParam[m].Type;
							strM += "\nTypeId: " + bssmReqParam[m].TypeId;
							strM += "\nStaffQuantity: " + bssmReqParam[m].StaffQuantity;
							strM += "\nStockQuantity: " + bssmReqParam[m].StockQuantity;
							strM += "\nMannequinQuantity: " + bssmReqParam[m].MannequinQuantity;
							strM += "\nMannequinId: " + bssmReqParam[m].MannequinId;
							strM += "\nQuantity: " + bssmReqParam[m].Quantity;
							strM += "\nBrandId: " + bssmReqParam[m].BrandId;
							strM += "\nBrandIdOr: " + bssmReqParam[m].BrandIdOr;
							strM += "\nCollectionId: " + bssmReqParam[m].CollectionId;
							strM += "\nCollectionIdOr: " + bssmReqParam[m].CollectionIdOr;
							strM += "\nDealId: " + bssmReqParam[m].DealId;
							strM += "\nDealIdOr: " + bssmReqParam[m].DealIdOr;
							strM += "\nIsAwardItem: " + bssmReqParam[m].IsAwardItem;
							strM += "\nMetaCategoryId: " + bssmReqParam[m].MetaCategoryId;
							strM += "\nMetaCategoryIdOr: " + bssmReqParam[m].MetaCategoryIdOr;
							strM += "\nCategoryId: " + bssmReqParam[m].CategoryId;
							strM += "\nCategoryIdOr: " + bssmReqParam[m].CategoryIdOr;
							strM += "\nItemId: " + bssmReqParam[m].ItemId;
							strM += "\nItemIdOr: " + bssmReqParam[m].ItemIdOr;
							strM += "\nColorId: " + bssmReqParam[m].ColorId;
							strM += "\nColorIdOr: " + bssmReqParam[m].ColorIdOr;
							strM += "\nFeatureId: " + bssmReqParam[m].FeatureId;
							strM += "\nFeatureIdOr: " + bssmReqParam[m].FeatureIdOr;
						}
						if (btqReqIsNotNull[m])
						{
							strM += "\n\n BoutiqueRequirement " + (m + 1);
							strM += "\nMetaCategoryId: " + btqReqParam[m].MetaCategoryId;
							strM += "\nQty: " + btqReqParam[m].Qty;
							strM += "\nBoutiqueId: " + btqReqParam[m].BoutiqueId;
							strM += "\nBoutiqueIdOr: " + btqReqParam[m].BoutiqueIdOr;
							strM += "\nBrandId: " + btqReqParam[m].BrandId;
							strM += "\nBrandIdOr: " + btqReqParam[m].BrandIdOr;
							strM += "\nCollectionId: " + btqReqParam[m].CollectionId;
							strM += "\nCollectionIdOr: " + btqReqParam[m].CollectionIdOr;
							strM += "\nDealId: " + btqReqParam[m].DealId;
							strM += "\nDealIdOr: " + btqReqParam[m].DealIdOr;
							strM += "\nCategoryId: " + btqReqParam[m].CategoryId;
							strM += "\nCategoryIdOr: " + btqReqParam[m].CategoryIdOr;
							strM += "\nFurnitureId: " + btqReqParam[m].FurnitureId;
							strM += "\nFurnitureIdOr: " + btqReqParam[m].FurnitureIdOr;
							strM += "\nWallpaperId: " + btqReqParam[m].WallpaperId;
							strM += "\nWallpaperIdOr: " + btqReqParam[m].WallpaperIdOr;
							strM += "\nFloorTileId: " + btqReqParam[m].FloorTileId;
							strM += "\nFloorTileIdOr: " + btqReqParam[m].FloorTileIdOr;
							strM += "\nColorId: " + btqReqParam[m].ColorId;
							strM += "\nColorIdOr: " + btqReqParam[m].ColorIdOr;
							strM += "\nFeatureId: " + btqReqParam[m].FeatureId;
							strM += "\nFeatureIdOr: " + btqReqParam[m].FeatureIdOr;
						}
					}
				}
			}
		}

		public void Update(SQLiteConnection connection){
			var records = csvContext.Read<ContestReqirementRecord>(CsvFilePath, csvFileDescription);

			foreach(var record in records)
			{
				if(record.Import!= null && record.Import.ToUpper() == "Y"){
					// Update Contest Timestamp
					var contestId = ParseInt(record.ContestId);
					var contest = connection.Table<Contest> ().Where (x => x.ContestId == contestId).FirstOrDefault ();
					if (contest != null) {
						DateTime epoch = new System.DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);
						DateTime srcTime = contest.EndTime;
						DateTime origTime = contest.EndTime;
						if (!srcTime.ToString("M/d/yyyy H:mm:ss").Equals(record.EndTime)) {
							TimeSpan epochToTimestampS = StringFormat.CSVDateTimeWithoutSecond(record.EndTime).ToUniversalTime() - epoch;
							contest.EndTime = StringFormat.CSVDateTimeWithoutSecond(record.EndTime);
							contest.EndTimestamp = (int)epochToTimestampS.TotalSeconds;
						}
						contest.VoteDescription = record.VoteDescription;
						contest.ImageKeywords = record.ImageKeywords;
						contest.Save ();
					} else {
						Debug.LogError (" contest is null !! "+record.ContestId + "::" +record.Import);
					}
				}
			}
		}

		private string RemovePrecent(string context){
			return Regex.Replace(context, @"[^\w\s.!,()#$=%&*?^_-]:+", string.Empty);
		}

		public string GenerateRequirementMessage(SQLiteConnection connection, ContestRequirement requirement)
		{
			string retMsg = String.Empty;

			List<ContestRequirementContent> reqConditions = connection.Table<ContestRequirementContent>().Where(x => x.ContestRequirementId == requirement.ContestRequirementId).ToList();

			string reqType = requirement.RequirementType;
			if (reqType != null)
			{
				switch (reqType)
				{
				case "FashionDressStaff":
					
					retMsg = "Dressup yourself with " + (requirement.Quantity == -1 ? "no" : requirement.Quantity.ToString()) + " ";

					foreach (var condition in reqConditions)
					{
						if (condition.Label != "SpecificItem" && condition.Label != "Type")
						{
							retMsg += _generateConditionTextFashion(condition);
						}
					}
					foreach (var condition in reqConditions)
					{
						if (condition.Label == "Type")
						{
							retMsg += _generateConditionTextFashion(condition);
						}
					}
					foreach (var condition in reqConditions)
					{
						if (condition.Label == "SpecificItem")
						{
							retMsg += _generateConditionTextFashion(condition);
						}
					}
					break;
				case "BoutiqueDressStaff":
					
					retMsg = "Dressup " + requirement.DressupQuantity + " staff with " + (requirement.Quantity == -1 ? "no" : requirement.Quantity.ToString()) + " ";
					foreach (var condition in reqConditions)
					{
						if (condition.Label != "SpecificItem" && condition.Label != "Type")
						{
							retMsg += _generateConditionTextFashion(condition);
						}
					}
					foreach (var condition in reqConditions)
					{
						if (condition.Label == "Type")
						{
							retMsg += _generateConditionTextFashion(condition);
						}
					}
					foreach (var condition in reqConditions)
					{
						if (condition.Label == "SpecificItem")
						{
							retMsg += _generateConditionTextFashion(condition);
						}
					}
					break;
				case "BoutiqueMannequin":
					
					retMsg = "Dressup " + requirement.DressupQuantity + " " + (requirement.MannequinId == 0 ? "mannequin" : connection.Table<Furniture>().Where(x => x.FurnitureId == requirement.MannequinId).First().DisplayName) + " with " + (requirement.Quantity == -1 ? "no" : requirement.Quantity.ToString()) + " ";
					foreach (var condition in reqConditions)
					{
						if (condition.Label != "SpecificItem" && condition.Label != "Type")
						{
							retMsg += _generateConditionTextFashion(condition);
						}
					}
					foreach (var condition in reqConditions)
					{
						if (condition.Label == "Type")
						{
							retMsg += _generateConditionTextFashion(condition);
						}
					}
					foreach (var condition in reqConditions)
					{
						if (condition.Label == "SpecificItem")
						{
							retMsg += _generateConditionTextFashion(condition);
						}
					}
					break;
				case "BoutiqueStockItem":
					
					retMsg = "Stock " + (requirement.Quantity == -1 ? "no" : requirement.Quantity.ToString()) + " ";
					foreach (var condition in reqConditions)
					{
						if (condition.Label != "SpecificItem" && condition.Label != "Type")
						{
							retMsg += _generateConditionTextFashion(condition);
						}
					}
					foreach (var condition in reqConditions)
					{
						if (condition.Label == "Type")
						{
							retMsg += _generateConditionTextFashion(condition);
						}
					}
					foreach (var condition in reqConditions)
					{
						if (condition.Label == "SpecificItem")
						{
							retMsg += _generateConditionTextFashion(condition);
						}
					}
					break;
				case "BoutiqueFurniture":
					
					retMsg = "Stock " + requirement.Quantity + " ";
					foreach (var condition in reqConditions)
					{
						if (condition.Label != "SpecificItem" && condition.Label != "Type")
						{
							retMsg += _generateConditionTextFurniture(condition);
						}
					}
					foreach (var condition in reqConditions)
					{
						if (condition.Label == "Type")
						{
							retMsg += _generateConditionTextFurniture(condition);
						}
					}
					foreach (var condition in reqConditions)
					{
						if (condition.Label == "SpecificItem")
						{
							retMsg += _generateConditionTextFurniture(condition);
						}
					}
					
					break;
				}
			}

			string mc = null;
			string mcOr = null;

			if (requirement.MetaCategoryId > 0)
				mc = connection.Table<MetaCategory> ().Where (x => x.MetaCategoryId == requirement.MetaCategoryId).First ().DisplayName;
			if (requirement.MetaCategoryIdOr > 0)
				mcOr = connection.Table<MetaCategory> ().Where (x => x.MetaCategoryId == requirement.MetaCategoryIdOr).First ().DisplayName;
			if (requirement.RequirementType != "BoutiqueFurniture") {
				if (mc != null && mcOr == null) {
					retMsg += mc;
				} else if (mc == null && mcOr != null) {
					retMsg += mcOr;
				} else if (mc != null && mcOr != null) {
					retMsg += mc + " or " + mcOr;
				} else if (reqConditions.Where (x => x.Label == "Type").Count () == 0) {
					if (reqConditions.Where (x => x.Label == "SpecificItem").Count () == 0) {
						retMsg += "Fashion";
						if (requirement.Quantity > 1)
							retMsg += "s";
					}
				}

					
			} 

			if (requirement.RequirementType == "BoutiqueFurniture")
			{
				
				if (reqConditions.Where (x => x.Label == "Type").Count () == 0) {
					if (reqConditions.Where (x => x.Label == "SpecificItem").Count () == 0) {
						if (mc != null && mcOr == null) {
							retMsg += mc;
						} else if (mc == null && mcOr != null) {
							retMsg += mcOr;
						} else if (mc != null && mcOr != null) {
							retMsg += mc + " or " + mcOr;
						} 
					}
				
				
				}
			}
			return retMsg;
		}

		private string _getFashionElement(string label, int value)
		{
			if (value == 0) return null;

			var retMsg = String.Empty;
			switch (label)
			{
			case "Brand":
				retMsg = Connection.Table<Brand>().Where(x => x.BrandId == value).First().DisplayName;
				break;
			case "Collection":
				retMsg = Connection.Table<MysterySet>().Where(x => x.MysterySetId == value).First().DisplayName;
				break;
			case "Deal":
				retMsg = Connection.Table<SpecialDeal>().Where(x => x.SpecialDealId == value).First().DealName;
				break;
			case "SpecificItem":
				var p = Connection.Table<Product>().Where(x => x.ItemId == value).FirstOrDefault();
				if (p != null)
				{
					retMsg = p.Name;
				}
				var you = Connection.Table<YouCustomization>().Where(x => x.ItemId == value).FirstOrDefault();
				if (you != null)
				{
					retMsg = you.Name;
				}
				break;
			case "Furniture":
				retMsg = Connection.Table<Furniture>().Where(x => x.FurnitureId == value).First().DisplayName;
				break;
			case "FloorTile":
				retMsg = Connection.Table<FloorTile>().Where(x => x.FloorTileId == value).First().DisplayName;
				break;
			case "Wallpaper":
				retMsg = Connection.Table<Wallpaper>().Where(x => x.WallpaperId == value).First().DisplayName;
				break;
			case "Type":
				retMsg = Connection.Table<Category>().Where(x => x.CategoryId == value).First().DisplayName;
				break;
			case "Color":
				retMsg = Connection.Table<ColorTag>().Where(x => x.ColorTagId == value).First().DisplayName;
				break;
			case "feature":
				retMsg = Connection.Table<FeatureTag>().Where(x => x.FeatureTagId == value).First().DisplayName;
				break;
			case "AwardItem":
				retMsg = "award item ";
				break;
			}

			return retMsg;
		}

		private string _generateConditionTextFashion(ContestRequirementContent condition)
		{
			string retMsg = string.Empty;
			var val = _getFashionElement(condition.Label, condition.IntValue);
			var valOr = _getFashionElement(condition.Label, condition.IntValueOr);

			if (val != null && valOr == null)
			{
				retMsg = val + " ";
			}
			else if (val == null && valOr != null)
			{
				retMsg = valOr + " ";
			}
			else if (val != null && valOr != null)
			{
				retMsg = val + " or " + valOr + " ";
			}

			return retMsg;
		}

		private string _getFurnitureElement(string label, int value)
		{
			if (value == 0) return null;

			var retMsg = String.Empty;
			switch (label)
			{
			case "Brand":
				retMsg = Connection.Table<Manufacturer>().Where(x => x.ManufacturerId == value).First().DisplayName;
				break;
			case "Collection":
				retMsg = Connection.Table<MysterySet>().Where(x => x.MysterySetId == value).First().DisplayName;
				break;
			case "Deal":
				retMsg = Connection.Table<SpecialDeal>().Where(x => x.SpecialDealId == value).First().DealName;
				break;
			case "SpecificItem":
				retMsg = Connection.Table<Product>().Where(x => x.ItemId == value).First().Name;
				break;
			case "Furniture":
				retMsg = Connection.Table<Furniture>().Where(x => x.FurnitureId == value).First().DisplayName;
				break;
			case "FloorTile":
				retMsg = Connection.Table<FloorTile>().Where(x => x.FloorTileId == value).First().DisplayName;
				break;
			case "Wallpaper":
				retMsg = Connection.Table<Wallpaper>().Where(x => x.WallpaperId == value).First().DisplayName;
				break;
			case "Type":
				retMsg = Connection.Table<FurnitureType>().Where(x => x.FurnitureTypeId == value).First().DisplayName;
				break;
			case "Color":
				retMsg = Connection.Table<ColorTag>().Where(x => x.ColorTagId == value).First().DisplayName;
				break;
			case "feature":
				retMsg = Connection.Table<FeatureTag>().Where(x => x.FeatureTagId == value).First().DisplayName;
				break;
			case "AwardItem":
				retMsg = "WHAT THE FUCK ERROR";
				break;

			}

			return retMsg;
		}

		private string _generateConditionTextFurniture(ContestRequirementContent condition)
		{
			string retMsg = string.Empty;
			var val = _getFurnitureElement(condition.Label, condition.IntValue);
			var valOr = _getFurnitureElement(condition.Label, condition.IntValueOr);

			if (val != null && valOr == null)
			{
				retMsg = val + " ";
			}
			else if (val == null && valOr != null)
			{
				retMsg = valOr + " ";
			}
			else if (val != null && valOr != null)
			{
				retMsg = val + " or " + valOr + " ";
			}

			return retMsg;
		}

		public struct FashionRequirementParam // use for default var allocation
		{
			public int Quantity;
			public bool AllowReuse;

			public int BrandId;
			public int BrandIdOr;

			public int CollectionId;
			public int CollectionIdOr;

			public int DealId;
			public int DealIdOr;

			public bool IsAwardItem;

			public int MetaCategoryId;
			public int MetaCategoryIdOr;

			public int CategoryId;
			public int CategoryIdOr;

			public int ItemId;
			public int ItemIdOr;

			public int PoseId;
			public int PoseIdOr;

			public int ExpressionId;
			public int ExpressionIdOr;

			public int ColorId;
			public int ColorIdOr;

			public int FeatureId;
			public int FeatureIdOr;
		}

		public struct BoutiqueStockStaffMannequinRequirementParam // use for default var allocation
		{
			public string Type; // staff or item
			public int TypeId;

			public int StaffQuantity;
			public int StockQuantity;

			public bool NeedUnique;

			public int MannequinQuantity;
			public int MannequinId;
			public int Quantity;
			public int BrandId;
			public int BrandIdOr;

			public int CollectionId;
			public int CollectionIdOr;

			public int DealId;
			public int DealIdOr;

			public bool IsAwardItem;

			public int MetaCategoryId;
			public int MetaCategoryIdOr;

			public int CategoryId;
			public int CategoryIdOr;

			public int ItemId;
			public int ItemIdOr;

			public int ColorId;
			public int ColorIdOr;

			public int FeatureId;
			public int FeatureIdOr;
		}

		public struct BoutiqueFurnitureRequirementParam // use for default var allocation
		{
			public int MetaCategoryId;
			public int Qty;
			public bool NeedUnique;
			public int BoutiqueId;
			public int BoutiqueIdOr;
			public int BrandId;
			public int BrandIdOr;

			public int CollectionId;
			public int CollectionIdOr;

			public int DealId;
			public int DealIdOr;

			public int CategoryId;
			public int CategoryIdOr;

			public int FurnitureId;
			public int FurnitureIdOr;

			public int WallpaperId;
			public int WallpaperIdOr;

			public int FloorTileId;
			public int FloorTileIdOr;

			public int ColorId;
			public int ColorIdOr;

			public int FeatureId;
			public int FeatureIdOr;
		}
	}
}
