/*
 * Formats a whole percentage with a fixed number of decimals and a trailing percent sign, in the
 * current culture's number format.
 */
using System;


namespace Library {
//------------------------------------------------------------------------------

public static class TextForm {

	// (37, 0) gives "37%", (37, 1) gives "37.0%".
	public static string SetPercent(int percent, int decimals) {
		return percent.ToString("F" + decimals) + "%"; }

}

//------------------------------------------------------------------------------

} // namespace Library
