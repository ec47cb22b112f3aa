// Set per scene; Free by default
public enum PaintMode {
	Free,
	Fun
}
