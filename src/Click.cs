/*
 * Delegate with the usual sender-and-EventArgs event handler shape, returning nothing.
 */
using System;

public delegate void Click(object sender, EventArgs e);
