/*
 * Stack of reversal actions; Resolve runs them newest first until empty.
 */
using System;
using System.Collections.Generic;
using WeltaVan;

namespace Chess2
{
public class Undo : Stack<Action>
{
    public void Resolve()
    {
        while (Count > 0)
        {
            var a = Pop();
            a();
        }
    }
}
}
