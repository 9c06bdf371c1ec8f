/*
 * Delegate type that takes a ConnectedDevice and an array of ConnectedPort, and returns nothing.
 */
using RalsaRo;

public delegate void AddSensorDelegate(ConnectedDevice device, ConnectedPort[] updated_port_list);
