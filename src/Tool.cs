// The painting tools, one per tool button
public enum Tool {
	Brush,
	Multipencil,
	Line,
	Bucket,
	Eraser,
	Spray,
	Stamp,
	Blot,
	Pistol,
	Gun,
	MachineGun,
	MagicStick,
	Toy,
	MedInstrument,
	HalloweenItem,
	Candy,
	Sticker
}
