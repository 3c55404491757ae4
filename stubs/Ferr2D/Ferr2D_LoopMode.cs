// Stands in for the Ferr2D plugin's loop mode of its frame animations.
public enum Ferr2D_LoopMode { Loop, PingPong, Once }
