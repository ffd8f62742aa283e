/* Stand-in for Windows' own wininet.dll, which is not on this machine. Only the one function
   that SimpTest and TestUrls import is here. It always answers 0 (ERROR_SUCCESS), meaning a
   connection may be attempted. Built into libwininet.so beside each program by wininet.targets. */
unsigned int InternetAttemptConnect(unsigned int dwReserved)
{
    (void)dwReserved;
    return 0;
}
