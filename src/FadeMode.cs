// The menu names the fade direction FadeMode; one enum serves both names.
global using FadeMode = FadeDirection;
