using Cyledex.Toolkit.Reporting.Data;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Represents an inline image element.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ImageElement : BindableElement, IImageElement
    {
        private ImageSizeMode _sizeMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageElement"/> class.
        /// </summary>
        /// <param name="id">Element local id.</param>
        public ImageElement(string id)
            : base(id)
        {
        }

        internal ImageElement(ImageElementModel imageMDO)
            : base(imageMDO)
        {
            // The size mode is set through the property, so loading can raise a change
            // notification.
            SizeMode = imageMDO.GetSizeMode();
        }

        internal override ElementType Type => ElementType.Image;

        /// <summary>
        /// Gets or sets the <see cref="ImageSizeMode"/> for the image.
        /// </summary>
        public ImageSizeMode SizeMode
        {
            get { return _sizeMode; }
            set
            {
                // Assigning the current value raises no PropertyChanged event.
                if (_sizeMode == value)
                    return;
                _sizeMode = value;

                OnPropertyChanged(nameof(SizeMode));
            }
        }

        /// <summary>
        /// Gets the element display information.
        /// </summary>
        /// <value>The element display information.</value>
        public override ElementDisplayInfo DisplayInfo
        {
            get
            {
                string name = Resources.ImageElementDisplayName;
                string description = name + Resources.DisplayInfoArrow +
                           (ValueBinding?.ToDisplayString() ?? Resources.NoBinding) + Resources.DisplayInfoFinishQuote;
                return new ElementDisplayInfo(name, description);
            }
        }

        private protected override IEnumerable<IValidator> GetValidators()
        {
            return base.GetValidators()
                .Append(new ImageElementValidator());
        }

        /// <inheritdoc />
        protected override void OnCopyPropertiesFrom(Element sourceElement)
        {
            base.OnCopyPropertiesFrom(sourceElement);

            // The field is copied directly, so no PropertyChanged event is raised. The cast throws
            // if the source is not an ImageElement.
            var source = (ImageElement)sourceElement;
            _sizeMode = source._sizeMode;
        }
    }
}
