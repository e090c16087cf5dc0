/*
 * Event type that carries an Interactable, built on the SecureEvent base.
 */
using PRIDETIX.Common.Utility;

public class InteractionEvent : SecureEvent<Interactable> { }
