using System;
using UnityEngine;

// Each line of standard input is one of the user's actions; after each, what the screen shows.
Escena escena = Escena.Construir();
string linea;
while ((linea = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + linea);
    Console.Write(escena.Ejecutar(linea));
}
// Closing the input closes the program, which saves as it does when it closes.
Application.Quit();
Console.WriteLine("quit");
