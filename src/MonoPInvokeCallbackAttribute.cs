/*
 * Declares an attribute taking a type whose constructor discards its argument.
 */
using System;

public class MonoPInvokeCallbackAttribute : System.Attribute {
    public MonoPInvokeCallbackAttribute(Type t) {
    }
}
