/*
 * Tracks nested text states on a stack above a fixed root state built from the operation. Enter
 * pushes and notifies a state, Exit pops back through a given state, and GetTop falls back to the
 * root when the stack is empty.
 */
using System;
using System.Collections.Generic;

internal sealed class ScopeStack
{
    private readonly TextState2 root;
    private readonly Stack<TextState2> stack = new Stack<TextState2>();

    public ScopeStack(PendingOperation operation)
    {
        root = new TextState2(operation);
    }

    public int GetDepth()
    {
        return stack.Count;
    }

    public void Enter(TextState2 state)
    {
        stack.Push(state);
        state.aemh();
    }

    public int Exit(TextState2 state)
    {
        // Exit requires the state to be on the stack and not already marked closed; otherwise it
        // throws.
        if (!stack.Contains(state))
        { 
            throw new ArgumentException("xmlNode", nameof(state));
        }

        if (state.aemc)
        {
            throw new ArgumentException("xmlNode", nameof(state));
        }

        // num counts popped states, including the target; for example, with stack [A, B, C],
        // exiting A pops C, B and A and returns 3.
        int num = 1;
        TextState2 item = stack.Pop();
        item.aemi();
        while (!ReferenceEquals(item, state))
        {
            num++;
            state.aemc = true;
            item = stack.Pop();
            item.aemi();
        }

        state.aemc = true;
        return num;
    }

    public TextState2 GetTop()
    {
        if (stack.Count == 0)
        {
            return root;
        }

        return stack.Peek();
    }
}
