using System.Linq;
using SellaZo.Models.DB;
using SellaZo.Services;
using Xunit;

// The selling rules that the order screen asks of the furniture service.
[Collection("PlayerLoop")]
public class SellingTests
{
    [Fact]
    public void AProductWithNoTryOnFurnitureTypeFindsItsTryOnPlaceInAnyPlacedPiece()
    {
        var service = new FurnitureService(null);
        service.FurnitureList.Add(new OmgFurniture { UserFurniture = new UserFurniture { Furniture = new Furniture { FurnitureTypeId = (int)FurnitureType.TypeIds.display_shoes } } });

        // OrderViewModel asks for (TryFurnitureTypeId, 0): a shoe needs no fitting room.
        Assert.Single(service.GetFurnituresByType(0, 0));
        Assert.Single(service.GetFurnituresByType((int)FurnitureType.TypeIds.display_shoes, (int)FurnitureType.TypeIds.table));
        Assert.Empty(service.GetFurnituresByType((int)FurnitureType.TypeIds.fitting_room, 0));
    }
}
