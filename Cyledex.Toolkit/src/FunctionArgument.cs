/// <summary>
/// Holds one argument of a CSS-style value: an optional leading character and sign, a value kind,
/// the value text, an optional unit, and, for function values, a nested call. ToString rebuilds the
/// argument text by kind, writing the sign and unit but never the leading character. IsValidColor
/// and ToColor read the same fields as a color. They accept hex text, a named color, or one of two
/// function names with 3 or 4 numeric arguments each, and both methods use the same name and
/// argument-count tests.
/// </summary>
internal sealed class FunctionArgument {
 private System.Nullable<char> leadingChar;
 private System.Nullable<char> sign;
 private ValueKind valueKind;
 private string valueText;
 private System.Nullable<OpenXmlPowerTools.HtmlToWml.CSS.CssUnit> unit;
 private FunctionCallNode function;
 public FunctionArgument(){
 }
 public System.Nullable<char> GetLeadingChar() {
  return leadingChar;
 }
 public void SetLeadingChar(System.Nullable<char> value) {
  leadingChar = value;
 }
 public string GetLeadingCharText() {
  if (!leadingChar.HasValue) {
   return null;
  }
  return leadingChar.Value.ToString();
 }
 public void SetLeadingCharText(string value) {
  // An empty or null text stores '\0' instead of clearing the value, so HasValue becomes true.
  // Only the first character of a longer text is kept.
  leadingChar = new System.Nullable<char>(!string.IsNullOrEmpty(value) ? value[0] : '\0');
 }
 public System.Nullable<char> GetSign() {
  return sign;
 }
 public void SetSign(System.Nullable<char> value) {
  sign = value;
 }
 public string GetSignText() {
  if (!sign.HasValue) {
   return null;
  }
  return sign.Value.ToString();
 }
 public void SetSignText(string value) {
  // Works like SetLeadingCharText: empty or null text stores '\0', and only the first character is
  // kept.
  sign = new System.Nullable<char>(!string.IsNullOrEmpty(value) ? value[0] : '\0');
 }
 public ValueKind GetValueKind() {
  return valueKind;
 }
 public void SetValueKind(ValueKind value) {
  valueKind = value;
 }
 public string GetText() {
  return valueText;
 }
 public void SetText(string value) {
  valueText = value;
 }
 public System.Nullable<OpenXmlPowerTools.HtmlToWml.CSS.CssUnit> GetUnit() {
  return unit;
 }
 public void SetUnit(System.Nullable<OpenXmlPowerTools.HtmlToWml.CSS.CssUnit> value) {
  unit = value;
 }
 public string GetUnitText() {
  if (unit.HasValue) {
   // On a nullable enum this gives the enum member name.
   return unit.ToString();
  }
  return null;
 }
 public void SetUnitText(string value) {
  // Enum.Parse is case-sensitive here and throws on null or on names that are not members of the
  // enum.
  unit = new System.Nullable<OpenXmlPowerTools.HtmlToWml.CSS.CssUnit>((OpenXmlPowerTools.HtmlToWml.CSS.CssUnit)System.Enum.Parse(typeof(OpenXmlPowerTools.HtmlToWml.CSS.CssUnit), value));
 }
 public FunctionCallNode GetFunction() {
  return function;
 }
 public void SetFunction(FunctionCallNode value) {
  function = value;
 }
 public override string ToString() {
  System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
  if (valueKind == ValueKind.Function) {
   stringBuilder.Append(function.ToString());
  } else if (valueKind == ValueKind.Url) {
   stringBuilder.AppendFormat(ResourceStrings2.GetString(1197323099), valueText);
  } else if (valueKind == ValueKind.Unicode) {
   stringBuilder.AppendFormat(ResourceStrings2.GetString(1197322408), valueText.ToUpper());
  } else if (valueKind == ValueKind.Hex) {
   stringBuilder.Append(valueText.ToUpper());
  } else {
   if (sign.HasValue) {
    stringBuilder.Append(sign.Value);
   }
   stringBuilder.Append(valueText);
   // Percent is written as '%'. Every other unit is formatted by UnitConverter.
   if (unit.HasValue) {
    if (unit.Value == OpenXmlPowerTools.HtmlToWml.CSS.CssUnit.Percent) {
     stringBuilder.Append('%');
    } else {
     stringBuilder.Append(UnitConverter.FormatUnit(unit.Value));
    }
   }
  }
  return stringBuilder.ToString();
 }
 public bool IsValidColor() {
  // The hex check applies to the Hex kind, and to the String kind when the text starts with the
  // one-character prefix that ToColor strips. Lengths 3 and 6 are accepted as they are, and 4 and
  // 7 only with the prefix. Every character must be a digit, a hex letter, or '#'.
  if (valueKind == ValueKind.Hex || (valueKind == ValueKind.String && valueText.StartsWith(ResourceStrings2.GetString(1197406276)))) {
   if (valueText.Length == 6 || valueText.Length == 3 || ((valueText.Length == 7 || valueText.Length == 4) && valueText.StartsWith(ResourceStrings2.GetString(1197406276)))) {
    bool result = true;
    string text = valueText;
    for (int i = 0; i < text.Length; i++) {
     char c = text[i];
     if (!char.IsDigit(c) && c != '#' && c != 'a' && c != 'A' && c != 'b' && c != 'B' && c != 'c' && c != 'C' && c != 'd' && c != 'D' && c != 'e' && c != 'E' && c != 'f' && c != 'F') {
      return false;
     }
    }
    return result;
   }
  }
  // Text made only of digits is never a color name. Empty text also counts as all digits, so it is
  // rejected as well.
  if (valueKind == ValueKind.String) {
   bool allDigits = true;
   string digitsText = valueText;
   for (int j = 0; j < digitsText.Length; j++) {
    if (!char.IsDigit(digitsText[j])) {
     allDigits = false;
     break;
    }
   }
   if (allDigits) {
    return false;
   }
   Cyledex.Toolkit.Documents.Color color;
   if (Cyledex.Toolkit.Documents.Color.TryGetFromName(valueText, out color)) {
    return true;
   }
  } else if (valueKind == ValueKind.Function) {
   // Each accepted name must come with its own argument count, and every argument must be of the
   // Number kind.
   if ((function.GetName().ToLower().Equals(ResourceStrings2.GetString(1197322404)) && function.GetArguments().GetTerms().Count == 3) || (function.GetName().ToLower().Equals(ResourceStrings2.GetString(1197322418)) && function.GetArguments().GetTerms().Count == 4)) {
    for (int k = 0; k < function.GetArguments().GetTerms().Count; k++) {
     if (function.GetArguments().GetTerms()[k].GetValueKind() != ValueKind.Number) {
      return false;
     }
    }
    return true;
   }
   if ((function.GetName().ToLower().Equals(ResourceStrings2.GetString(1197334328)) && function.GetArguments().GetTerms().Count == 3) || (function.GetName().ToLower().Equals(ResourceStrings2.GetString(1197322377)) && function.GetArguments().GetTerms().Count == 4)) {
    for (int l = 0; l < function.GetArguments().GetTerms().Count; l++) {
     if (function.GetArguments().GetTerms()[l].GetValueKind() != ValueKind.Number) {
      return false;
     }
    }
    return true;
   }
  }
  return false;
 }
 /// <summary>
 /// A percentage is scaled to 0 to 255. For example, 50% gives 255*50/100 = 127.5, which becomes
 /// 127. Other text is parsed as an integer. Any parse failure gives 0. Values above 255 are later
 /// cast to byte, which keeps only the low 8 bits, so 300 becomes 44.
 /// </summary>
 private int ToColorComponent(FunctionArgument argument) {
  try {
   if (argument.GetUnit().HasValue && argument.GetUnit().Value == OpenXmlPowerTools.HtmlToWml.CSS.CssUnit.Percent) {
    return (int)(255f * float.Parse(argument.GetText()) / 100f);
   }
   return int.Parse(argument.GetText());
  } catch {
  }
  return 0;
 }
 /// <summary>
 /// Degrees from 0 to 360 are scaled to 0 to 255. For example, 180 gives 127. Parse failures give
 /// 0.
 /// </summary>
 private int ToHueComponent(FunctionArgument argument) {
  try {
   return (int)(float.Parse(argument.GetText()) * 255f / 360f);
  } catch {
  }
  return 0;
 }
 public Cyledex.Toolkit.Documents.Color ToColor() {
  // Any case that finds no hex text or color below falls through to this default hex string.
  string hex = ResourceStrings2.GetString(1197216212);
  if (valueKind == ValueKind.Hex) {
   if (valueText.Length == 7 || valueText.Length == 4) {
    if (valueText.StartsWith(ResourceStrings2.GetString(1197406276))) {
     hex = valueText.Substring(1);
    }
   } else if (valueText.Length == 6 || valueText.Length == 3) {
    hex = valueText;
   }
  } else if (valueKind == ValueKind.Function) {
   // The fourth argument of the 4-argument form must be numeric but is not used. Any non-numeric
   // argument returns Black.
   if (function.GetName().ToLower().Equals(ResourceStrings2.GetString(1197322404)) && function.GetArguments().GetTerms().Count == 3 || function.GetName().ToLower().Equals(ResourceStrings2.GetString(1197322418)) && function.GetArguments().GetTerms().Count == 4) {
    int red = 0;
    int green = 0;
    int blue = 0;
    for (int i = 0; i < function.GetArguments().GetTerms().Count; i++) {
     if (function.GetArguments().GetTerms()[i].GetValueKind() != ValueKind.Number) {
      return Cyledex.Toolkit.Documents.Colors.Black;
     }
     switch (i) {
     case 0:
      red = ToColorComponent(function.GetArguments().GetTerms()[i]);
      break;
     case 1:
      green = ToColorComponent(function.GetArguments().GetTerms()[i]);
      break;
     case 2:
      blue = ToColorComponent(function.GetArguments().GetTerms()[i]);
      break;
     }
    }
    return Cyledex.Toolkit.Documents.Color.FromRgb((byte)red, (byte)green, (byte)blue);
   }
   if ((function.GetName().ToLower().Equals(ResourceStrings2.GetString(1197334328)) && function.GetArguments().GetTerms().Count == 3) || (function.GetName().ToLower().Equals(ResourceStrings2.GetString(1197322377)) && function.GetArguments().GetTerms().Count == 4)) {
    int hue = 0;
    int saturation = 0;
    int lightness = 0;
    for (int j = 0; j < function.GetArguments().GetTerms().Count; j++) {
     if (function.GetArguments().GetTerms()[j].GetValueKind() != ValueKind.Number) {
      return Cyledex.Toolkit.Documents.Colors.Black;
     }
     switch (j) {
     case 0:
      hue = ToHueComponent(function.GetArguments().GetTerms()[j]);
      break;
     case 1:
      saturation = ToColorComponent(function.GetArguments().GetTerms()[j]);
      break;
     case 2:
      lightness = ToColorComponent(function.GetArguments().GetTerms()[j]);
      break;
     }
    }
    // The hue is already scaled to 0 to 255, and saturation and lightness use the same scaling as
    // a color component.
    HslColor hslColor = new HslColor(hue, saturation, lightness);
    return hslColor.ToColor();
   }
  } else {
   Cyledex.Toolkit.Documents.Color result;
   if (valueKind == ValueKind.String && (valueText.Length == 7 || valueText.Length == 4) && valueText.StartsWith(ResourceStrings2.GetString(1197406276))) {
    hex = valueText.Substring(1);
   } else if (Cyledex.Toolkit.Documents.Color.TryGetFromName(valueText, out result)) {
    return result;
   }
  }
  // Three digits are doubled to six. For example, abc becomes aabbcc.
  if (hex.Length == 3) {
   string expanded = string.Empty;
   string shortHex = hex;
   foreach (char c in shortHex) {
    expanded = expanded + c + c;
   }
   hex = expanded;
  }
  int r = ParseHex(hex.Substring(0, 2));
  int g = ParseHex(hex.Substring(2, 2));
  // Substring(4) takes the rest of the text, so any text after six digits also reaches ParseHex.
  int b = ParseHex(hex.Substring(4));
  return Cyledex.Toolkit.Documents.Color.FromRgb((byte)r, (byte)g, (byte)b);
 }
 /// <summary>
 /// The first character counts sixteen times and every later character is simply added. For
 /// example, 1F gives 16 + 15 = 31. Six resource strings map to 10 through 15, and anything else
 /// goes to int.Parse, which throws on a non-digit.
 /// </summary>
 private int ParseHex(string hex) {
  int result = 0;
  for (int i = 0; i < hex.Length; i++) {
   string digitText = hex.Substring(i, 1).ToUpper();
   int digit;
   if (digitText == ResourceStrings2.GetString(1197406889)) {
    digit = 10;
   } else if (digitText == ResourceStrings2.GetString(1197406881)) {
    digit = 11;
   } else if (digitText == ResourceStrings2.GetString(1197406905)) {
    digit = 12;
   } else if (digitText == ResourceStrings2.GetString(1197406897)) {
    digit = 13;
   } else if (digitText == ResourceStrings2.GetString(1197406857)) {
    digit = 14;
   } else if (digitText == ResourceStrings2.GetString(1197406849)) {
    digit = 15;
   } else {
    digit = int.Parse(digitText);
   }
   if (i == 0) {
    result += digit * 16;
   } else {
    result += digit;
   }
  }
  return result;
 }
}
