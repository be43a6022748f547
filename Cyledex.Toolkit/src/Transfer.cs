/*
 * Holds a RectF, two Color2 values and a double, set once by the constructor through private
 * setters and exposed only through getters, so they cannot change afterwards. ToString builds its
 * text from a resource string, Equals compares the four values one by one, and the == and !=
 * operators build on Equals after handling nulls.
 */
using System;
using System.Text;

internal
sealed class Transfer:
    BrushHandle
{
    private RectF account;
    private double amount;
    private Color2 source;
    private Color2 destination;

    public Transfer( RectF accountValue, Color2 sourceValue, Color2 destinationValue, double amountValue )
    {
		SetAccount( accountValue );
		SetSource( sourceValue );
		SetDestination( destinationValue );
		SetAmount( amountValue );
	}

    public RectF GetAccount( )
    {
		return account;
	}

    private void SetAccount( RectF accountValue )
    {
		account = ( accountValue );
	}

    public double GetAmount( )
    {
		return amount;
	}

    private void SetAmount( double amountValue )
    {
		amount = ( amountValue );
	}

    public Color2 GetSource( )
    {
		return source;
	}

    private void SetSource( Color2 sourceValue )
    {
		source = ( sourceValue );
	}

    public Color2 GetDestination( )
    {
		return destination;
	}

    private void SetDestination( Color2 destinationValue )
    {
		destination = ( destinationValue );
	}

    public override string ToString( )
    {
		// The values fill the format placeholders in this order: account, source, destination,
		// amount.
		return string.Format( ResourceStrings2.GetString(1197391436), GetAccount(), GetSource(), GetDestination(), GetAmount() );
	}

    public override bool Equals( object obj )
    {
		Transfer other = obj as Transfer;

        if ( other == null )
        {
            return false;
        }

        // The double amount must match exactly, so an amount computed as 0.1 + 0.2 is not equal to
        // one of 0.3.
        return GetAccount() == other.GetAccount() && GetSource() == other.GetSource() && GetDestination() == other.GetDestination() && GetAmount() == other.GetAmount();
	}

    public override int GetHashCode( )
    {
		return base.GetHashCode();
	}

    public static bool operator ==( Transfer left, Transfer right )
    {
		// Two null references count as equal and exactly one null counts as unequal, so Equals is
		// only reached with a non-null left operand.
		if (left is null && right is null)
		{
			return true;
		}

		if (left is null || right is null)
		{
			return false;
		}

		return left.Equals( right );
	}

    public static bool operator !=( Transfer left, Transfer right )
    {
		return !( left == right );
	}
}
