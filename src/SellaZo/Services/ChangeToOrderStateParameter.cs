namespace SellaZo.Services
{
	/// <summary>
	/// Order state: a product, brand or category to open the order panel on; 0 opens it as it is.
	/// </summary>
	public class ChangeToOrderStateParameter : ChangeStateBaseParameter
	{
		public int ProductId { get; set; }
		public int BrandId { get; set; }
		public int CategoryId { get; set; }

		public ChangeToOrderStateParameter()
			: base(MainState.Order)
		{
		}
	}
}
