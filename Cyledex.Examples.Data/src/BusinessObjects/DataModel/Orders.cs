using System;
using System.Collections.Generic;
namespace Cyledex.Examples.Data.BusinessObjects.DataModel
{
	public enum OrderStatus
	{
		New,
		Shipped,
		Closed
	}

	public class Customer
	{
		public long Id { get; set; }
		public string Company { get; set; }
		public string LastName { get; set; }
		public string FirstName { get; set; }
		public string EmailAddress { get; set; }
		public string JobTitle { get; set; }
		public string BusinessPhone { get; set; }
		public string FaxNumber { get; set; }
		public Address Address { get; set; }
	}

	public class Order
	{
		private List<OrderDetail> _orderDetails = new List<OrderDetail>();

		public long Id { get; set; }
		public Customer Customer { get; set; }
		public DateTime OrderDate { get; set; }
		public DateTime? ShippedDate { get; set; }
		public string ShipName { get; set; }
		public Address ShipAddress { get; set; }
		public decimal ShippingFee { get; set; }
		public decimal Taxes { get; set; }
		public string PaymentType { get; set; }
		public DateTime? PaidDate { get; set; }
		public double TaxRate { get; set; }
		public OrderStatus Status { get; set; }

		public List<OrderDetail> OrderDetails
		{
			get { return _orderDetails; }
		}
	}

	/// <summary>
	/// Setting Order or Product lists the detail there too, the way Product.Category keeps the
	/// category's product list in step.
	/// </summary>
	public class OrderDetail
	{
		private Order _order;
		private Product _product;

		public long Id { get; set; }
		public int Quantity { get; set; }
		public decimal UnitPrice { get; set; }
		public double Discount { get; set; }

		public Order Order
		{
			get { return _order; }
			set
			{
				if (_order != null)
				{
					_order.OrderDetails.Remove(this);
				}

				_order = value;

				if (_order != null)
				{
					_order.OrderDetails.Add(this);
				}
			}
		}

		public Product Product
		{
			get { return _product; }
			set
			{
				if (_product != null)
				{
					_product.OrderDetails.Remove(this);
				}

				_product = value;

				if (_product != null)
				{
					_product.OrderDetails.Add(this);
				}
			}
		}
	}
}
