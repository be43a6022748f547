using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;
using System;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.Reporting.Model
{
	/// <summary>
	/// Represents an Image element in the document template.
	/// Represents an XML node with the same name in the document-specific template definition.
	/// </summary>
	/// <remarks>This type is not intended to be used by the product users
	///</remarks>
	[ComVisible(true)]
	public class ImageElement : BindableElement
	{
		#region Fields
		private ImageSizeMode _sizeMode;
		/// <summary>
		/// Both placeholder sizes stay null until OverridePlaceholderSize sets them. Nothing in
		/// this type reads them from the definition.
		/// </summary>
		private Length? _placeholderWidth;
		private Length? _placeholderHeight;
		#endregion

		#region Constructors
		internal ImageElement(DocumentGenerator reportGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
			: base(reportGenerator, elementDefinition, parent, dataContext)
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the raw bytes of the image.
		/// </summary>
		/// <value>
		/// The raw bytes of the image. This property needs to point to valid image file
		/// such as PNG, GIF, JPEG, BMP, TIFF, WDP
		/// </value>
		public byte[] Value
		{
			get
			{
				return (byte[])base.Value;
			}

			set
			{
				base.Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the handling of sizing and resizing the image element.
		/// </summary>
		/// <value>
		/// ImageSizeMode.AccordingToPlaceholder - the image is resized according to the size of the ImageElement placeholder in the template.
		/// ImageSizeMode.OriginalSize - the image is left in its original size.
		/// ImageSizeMode.OriginalSizeDisableScaling - the image is left in its original size and all Graphic scaling features for this image are disabled.
		/// </value>
		public ImageSizeMode SizeMode
		{
			get
			{
				return _sizeMode;
			}
			set
			{
				_sizeMode = value;
			}
		}

		internal Length? GetPlaceholderWidth()
		{
			return _placeholderWidth;
		}

		private void SetPlaceholderWidth(Length? width)
		{
			_placeholderWidth = width;
		}

		internal Length? GetPlaceholderHeight()
		{
			return _placeholderHeight;
		}

		private void SetPlaceholderHeight(Length? height)
		{
			_placeholderHeight = height;
		}
		#endregion

		#region Methods
		/// <summary>
		/// For internal use only. This method is not intended to be used by the product users
		/// </summary>
		protected override void OnInitialize()
		{
			base.OnInitialize();

			object result = _valueObject != null ? _valueObject.FinalValue : null;
			if (result != null && result is string)
			{
				// An XML binding that yields more than one node is refused rather than taking one
				// of them. A single node passes through as its string value.
				if (_valueObject.Value is System.Xml.XmlNode[] && ((System.Xml.XmlNode[])_valueObject.Value).Length > 1)
				{
					this._container.AddMessage(Severity.Error, string.Format(DataResources.NodesetNotAllowedInImageBinding, ValueBinding));
					SetValue(null);
					return;
				}
				try
				{
					// String values are taken as Base64 image data. For example, "AQID" decodes to
					// the three bytes 1, 2, 3.
					result = Convert.FromBase64String((string)result);
				}
				catch
				{
					_container.AddMessage(Severity.Error, string.Format(DataResources.BindingResultValueIsNotValidBase64EncodedStringFormat, ValueBinding, _valueObject.GetTypeName()));
					SetValue(null);
					return;
				}
			}

			// A byte array passes through unchanged. Any other type is rejected. A null result
			// leaves Value null without any message.
			if (result != null && !(result is byte[]))
			{
				_container.AddMessage(Severity.Error, string.Format(DataResources.BindingResultValueIsNoStringOrByteArray, ValueBinding, result.GetType()));
				SetValue(null);
				return;
			}

			this.Value = (byte[])result;
		}

		/// <summary>
		/// For internal use only. This method is not intended to be used by the product users
		/// </summary>
		protected override void OnLoadDefinitionData()
		{
			base.OnLoadDefinitionData();

			ImageElementDefinition imageElementDefinition = (ImageElementDefinition)this._elementDefinition;
			this.SizeMode = imageElementDefinition.SizeMode;
		}

		/// <summary>
		/// For internal use only. This method is not intended to be used by the product users
		/// </summary>
		public void OverridePlaceholderSize(Length newWidth, Length newHeight)
		{
			// Width and height are always replaced together.
			SetPlaceholderWidth(newWidth);
			SetPlaceholderHeight(newHeight);
		}
		#endregion
	}
}
