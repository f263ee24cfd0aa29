namespace Library {
//------------------------------------------------------------------------------

// The direction of a fade. Out fades from the top row to the bottom one.
public enum ImagingFade {
	Out
}

//------------------------------------------------------------------------------

} // namespace Library
