/// <summary>
/// Builds an exponent table by multiplying by the generator modulo the modulus, then a log table
/// that inverts its first modulus-1 entries. All arithmetic is modulo that number: Add and Subtract
/// work directly on values, while Multiply and Inverse go through the logs. For example, with
/// modulus 7 and generator 3, exp is 1,3,2,6,4,5,1, so 3*6 gives exp[(1+3)%6] = 4.
/// </summary>
internal sealed class GaloisField {
 private readonly int[] expTable;
 private readonly int[] logTable;
 private qh zero;
 private qh one;
 private readonly int size;
 public GaloisField(int modulus, int generator) {
  size = modulus;
  expTable = new int[modulus];
  logTable = new int[modulus];
  int value = 1;
  for (int i = 0; i < modulus; i++) {
   expTable[i] = value;
   value = (value * generator) % modulus;
  }
  for (int j = 0; j < modulus - 1; j++) {
   logTable[expTable[j]] = j;
  }
  SetZero(new qh(this, new int[1]));
  SetOne(new qh(this, new int[1] {
   1
  }));
 }
 public static GaloisField Gf256 = new GaloisField(GfConstants.tla, 3);
 public qh Zero() {
  return zero;
 }
 private void SetZero(qh value) {
  zero = value;
 }
 public qh One() {
  return one;
 }
 private void SetOne(qh value) {
  one = value;
 }
 /// <summary>
 /// Puts a nonzero coefficient at index 0 of degree+1 slots. A zero coefficient returns Zero(), and
 /// a negative degree throws.
 /// </summary>
 internal qh BuildMonomial(int degree, int coefficient) {
  if (degree < 0) {
   throw new System.ArgumentException();
  }
  if (coefficient == 0) {
   return Zero();
  }
  int[] coefficients = new int[degree + 1];
  coefficients[0] = coefficient;
  return new qh(this, coefficients);
 }
 internal int Add(int a, int b) {
  return (a + b) % size;
 }
 internal int Subtract(int a, int b) {
  return (size + a - b) % size;
 }
 internal int Exp(int value) {
  return expTable[value];
 }
 internal int Log(int value) {
  if (value == 0) {
   throw new System.ArgumentException();
  }
  return logTable[value];
 }
 internal int Inverse(int value) {
  if (value == 0) {
   throw new System.ArithmeticException();
  }
  // Uses exp[size-1-log]. For example, with modulus 7, the inverse of 3 is exp[5] = 5, and 3*5 % 7
  // = 1.
  return expTable[size - logTable[value] - 1];
 }
 internal int Multiply(int a, int b) {
  if (a == 0 || b == 0) {
   return 0;
  }
  return expTable[(logTable[a] + logTable[b]) % (size - 1)];
 }
 internal int GetSize() {
  return size;
 }
}
