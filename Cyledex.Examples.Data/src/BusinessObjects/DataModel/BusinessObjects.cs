/*
 * Plain data model classes for an address, products grouped into categories, and a store that
 * holds products. The only logic keeps a product and its category's product list in step when the
 * category changes, and creates the store's product list on first use.
 */
using System;
using System.Collections.Generic;
namespace Cyledex.Examples.Data.BusinessObjects.DataModel
{
	public class Address
	{
		public string StreetNumber { get; set; }
		public string City { get; set; }
		public string Province { get; set; }
		public string PostalCode { get; set; }
		public string Country { get; set; }
	}

	public class Product
	{
		private List<OrderDetail> _orderDetails = new List<OrderDetail>();
		private ProductCategory _category;

		public long Id { get; set; }
		public string Code { get; set; }
		public string Name { get; set; }
		public decimal Price { get; set; }
		public bool Discontinued { get; set; }
		public byte[] Image { get; set; }
		public string Description { get; set; }

		public ProductCategory Category
		{
			get { return _category; }
			// Keeps the link two-way: the product leaves the old category's list and joins the new
			// one, so assigning null just detaches it. Assigning the same category again removes
			// the product and re-adds it at the end of that list.
			set
			{
				if (_category != null && _category.Products.Contains(this))
				{
					_category.Products.Remove(this);
				}

				_category = value;

				if (_category != null)
				{
					_category.Products.Add(this);
				}
			}
		}

		public List<OrderDetail> OrderDetails
		{
			get { return _orderDetails; }
		}
	}

	public class ProductCategory
	{
		private List<Product> _products = new List<Product>();

		public long Id { get; set; }
		public string Name { get; set; }

		public int ProductCount
		{
			get { return _products == null ? 0 : _products.Count; }
		}

		public List<Product> Products
		{
			get { return _products; }
		}
	}

	public class Store
	{
		private List<Product> _products;
		public Address Address { get; set; }
		public List<Product> Products
		{
			get
			{
				// The list is created on first read, so Products never returns null.
				if (_products == null)
				{
					_products = new List<Product>();
				}
				return _products;
			}
		}
	}
}
