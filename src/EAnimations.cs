global using EAnimations = EAnimateLocator;
