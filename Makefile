# make test: builds the stand-in (stubs/libole32.so), the library and the tests, and runs the tests under Mono.
export LD_LIBRARY_PATH := $(CURDIR)/stubs:$(LD_LIBRARY_PATH)

test: stubs/libole32.so
	dotnet test tests

stubs/libole32.so: stubs/htmlsnap.c
	gcc -shared -fPIC -O2 -Wall -o $@ $< -lstb
