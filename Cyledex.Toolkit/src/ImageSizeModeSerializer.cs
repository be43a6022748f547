/*
 * Maps each of six image sizing modes to its own decoded resource string for the EnumSerialization
 * base parameterised with ImageSizeMode.
 */
using Cyledex;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Xml;

internal sealed class ImageSizeModeSerializer : EnumSerialization<ImageSizeModeSerializer, ImageSizeMode>
{
    protected override string Map(ImageSizeMode value)
    {
        // Values outside the listed members throw InvalidValueException, so an undefined enum
        // value cast from a number never yields text.
        return value switch
        {
            ImageSizeMode.FitPlaceholder => ResourceStrings2.DecodeString(1197256691),
            ImageSizeMode.FitPlaceholderHeight => ResourceStrings2.DecodeString(1197256644),
            ImageSizeMode.FitPlaceholderWidth => ResourceStrings2.DecodeString(1197256483),
            ImageSizeMode.TryUseImageSizeOrFitPlaceholder => ResourceStrings2.DecodeString(1197256457),
            ImageSizeMode.UseImageSize => ResourceStrings2.DecodeString(1197256547),
            ImageSizeMode.UsePlaceholderSize => ResourceStrings2.DecodeString(1197256566),
            _ => throw new InvalidValueException<ImageSizeMode>(value),
        };
    }
}
