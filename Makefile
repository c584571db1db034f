# make test: builds Quad, its stand-ins and its tests, then runs the tests (under Xvfb without a display).
# make start: starts Quad in run/ with the PIC board and recorder stand-ins.
OUT = src/bin/Debug/net48
STUBS = stubs/build
export MONO_IOMAP = all
RUN_ENV = LD_PRELOAD=$(CURDIR)/$(STUBS)/libmodemlines.so LD_LIBRARY_PATH=$(CURDIR)/$(STUBS) QUAD_STUBS=$(CURDIR)/$(STUBS)

build: $(STUBS)/picboard $(STUBS)/libmodemlines.so $(STUBS)/libGetMPGDll.so $(STUBS)/Quad
	dotnet build Quad.sln

$(STUBS)/picboard: stubs/PIC/picboard.c
	mkdir -p $(STUBS)
	gcc -Wall -O2 -o $@ $<

$(STUBS)/libmodemlines.so: stubs/PIC/modemlines.c
	mkdir -p $(STUBS)
	gcc -Wall -O2 -shared -fPIC -o $@ $< -ldl

$(STUBS)/libGetMPGDll.so: stubs/GetMPGDll/GetMPGDll.c
	mkdir -p $(STUBS)
	gcc -Wall -O2 -shared -fPIC -o $@ $<

# Mono names another process after its executable: run under the program's name, a second start
# finds the first
$(STUBS)/Quad:
	mkdir -p $(STUBS)
	ln -f $$(readlink -f $$(which mono)) $@ 2>/dev/null || cp $$(readlink -f $$(which mono)) $@

test: build
	$(RUN_ENV) $(if $(DISPLAY),,xvfb-run -a) dotnet test Quad.sln --no-build --logger "console;verbosity=normal"

start: build
	mkdir -p run/c:
	cd run && { ../$(STUBS)/picboard & board=$$!; $(RUN_ENV) ../$(STUBS)/Quad ../$(OUT)/Quad.exe; kill $$board; }

.PHONY: build test start
