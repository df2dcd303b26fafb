/*
 * Event handler type: takes a sender and EventArgs, returns nothing.
 */
using System;

public delegate void SavedGame(object sender, EventArgs e);
